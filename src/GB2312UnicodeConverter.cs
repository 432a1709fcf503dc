/*
 * Converts between text and two escaped forms of UTF-16 code units: backslash-u escapes with four
 * hex digits, and hex character references of the form &#x...;. ToUnicode and ToGB2312 are
 * inverses for the backslash-u form. ToGB2312_2 rewrites character references in place and keeps
 * the text around them. The static methods share no state.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;


    public class GB2312UnicodeConverter
    {
        public static string ToUnicode(string str)
        {
            // 按照 Unicode 字节顺序获取要转换字符串中的每一个字符的字节，并以字节方式存储
            byte[] bts = System.Text.Encoding.Unicode.GetBytes(str);

            string r = "";

            for (int i = 0; i < bts.Length; i += 2)
                r += "\\u" + bts[i + 1].ToString("X").PadLeft(2, '0') + bts[i].ToString("X").PadLeft(2, '0');

            return r;
        }

        public static string ToGB2312(string str)
        {
            string r = "";

            MatchCollection mc = Regex.Matches(str, @"\\u([0-9a-f]{2})([0-9a-f]{2})", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            byte[] bts = new byte[2];

            foreach (Match m in mc)
            {
                // Group 2 holds the low byte and goes first, matching the little-endian byte
                // layout that ToUnicode reads.
                bts[0] = (byte)int.Parse(m.Groups[2].Value, System.Globalization.NumberStyles.HexNumber);

                bts[1] = (byte)int.Parse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber);

                r += System.Text.Encoding.Unicode.GetString(bts);
            }


            return r;
        }

       
        public  static string ToGB2312_2(string str)  
	    {  
	      //拼接正则表达式  
	       MatchCollection mc = Regex.Matches(str, @"&#x[0-9a-fA-F]{4,6};"); 
	      if ( mc != null && mc.Count > 0 )  
	       {  
	          foreach (Match m in mc) 
	           {  
	              string uc = m.Value;  
	              if (uc.StartsWith("&#x"))  
	               {  
	                 // Removes the &#x prefix and the closing semicolon, leaving 4 to 6 hex
	                 // digits.
	                 string t = uc.Substring(3, uc.Length - 4);  
	                  byte[] bts = new Byte[2];//申明长度是2的Byte数据  
	                  // For &#x4E2D; the high byte is 0x4E and the low byte 0x2D. They are stored
	                  // as 2D 4E and decode back to U+4E2D.
	                  int highByte = Convert.ToInt32(t.Substring(0,2), 16);//截取前两位转换  
	                 int lowByte =Convert.ToInt32(t.Substring(2), 16);//截取剩余部分转换  
	                  bts[0] = (byte)lowByte;//小字节  
	                bts[1] =(byte)highByte;//大字节  
	                // 五、六位的值超出两个字节，按UTF-32整体转换
	                str = str.Replace(m.Value, t.Length > 4 ? Encoding.UTF32.GetString(BitConverter.GetBytes(Convert.ToInt32(t, 16))) : Encoding.Unicode.GetString(bts));  
	                 }  
	            }  
	           return str;  
	      }  
	      else  
	     {  
	           return str;  
	      }  
    }  
    }
