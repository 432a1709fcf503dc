/*
 * Holds unrelated static helpers: an MD5 hex digest of a string, a plain HTTP request that returns
 * the response body, and a CSV export of a DataTable. The export writes a header line of column
 * names, then one line per row, passing every cell through ReplaceChar. ReplaceChar quotes values
 * that hold separators, quotes, line breaks or edge white space. It also quotes values that start
 * with 0, -, +0 or = unless IsNum accepts them as numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.IO;

    public class Tools
    {
        public static string Md5Hash(string txt)
        {
            // The digest depends on the system default encoding for non-ASCII text. The result is
            // 32 uppercase hex characters.
            byte[] fBuffer = System.Text.Encoding.Default.GetBytes(txt);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] output = md5.ComputeHash(fBuffer);
            return BitConverter.ToString(output).Replace("-", "");
        }

        /// <summary>
        /// Sends a request with WebRequest's default method and reads the body as UTF-8. The
        /// response is disposed after ReadToEnd, which frees the connection.
        /// </summary>
        public static string getpost(string url)
        {
            //根据URL创建HttpWebRequest对象
            WebRequest wq = WebRequest.Create(url);
            //获得服务器反馈的httpWebResponse信息
            WebResponse myres = wq.GetResponse();
            //把httpWebResponse信息流转化为流
            Stream resStream = myres.GetResponseStream();
            //以put的形式创建Streamreader
            StreamReader sr = new StreamReader(resStream, System.Text.Encoding.UTF8);
            //把Streamreader信息转为字符串，读完释放响应，连接还回连接池
            using (myres) return sr.ReadToEnd();
        }

        /// <summary>
        /// 把DataTable导出到CSV
        /// </summary>
        /// <param name="dt">源数据表</param>
        /// <param name="strFileName">要导出的Excel表格文件名,如:d:\test.csv</param>
        public static void ExportToCsv(System.Data.DataTable dt, string strFileName)
        {
            string FilePath = strFileName;
            // Deletes any existing file first so that FileMode.CreateNew below does not fail on
            // it.
            if (File.Exists(FilePath))
            {
                //如果存在相同的文件，则删除它
                File.Delete(FilePath);
            }
            StringBuilder sb_string = new StringBuilder();
            StringBuilder sb_row = new StringBuilder();
            int i = 0;
            try
            {
                StreamWriter sw = new StreamWriter(new FileStream(FilePath, FileMode.CreateNew), Encoding.Default);
                //开始写Excel表格内容标题
                for (i = 0; i <= dt.Columns.Count - 1; i++)
                {
                    sb_string.Append(dt.Columns[i].ColumnName);
                    sb_string.Append(",");
                }
                // Drops the trailing comma. The table needs at least one column, because Remove
                // throws on an empty builder.
                sb_string.Remove(sb_string.Length - 1, 1);
                // 写字段名
                sw.WriteLine(sb_string);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // The row builder is reused across rows, so it is cleared before each one.
                    sb_row.Remove(0, sb_row.Length);
                    for (i = 0; i <= dt.Columns.Count - 1; i++)
                    {
                        // DBNull becomes an empty field. Column names in the header line are
                        // written without this escaping.
                        sb_row.Append(ReplaceChar(dr[i] == DBNull.Value ? "" : dr[i].ToString()));
                        sb_row.Append(",");
                    }
                    sb_row.Remove(sb_row.Length - 1, 1);
                    //写数据
                    sw.WriteLine(sb_row.ToString());
                }
                sw.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        private static string ReplaceChar(string str)
        {
            // 值中的双引号写成两个，加引号的字段才能原样读回
            string temp = str.Replace("\"", "\"\"");
            // A value starting with 0, -, +0 or = stays unquoted only if it parses as a decimal:
            // 0123 and -5 pass through unchanged, while =1+2 becomes "=1+2" followed by a tab.
            if (temp.IndexOf("0") == 0 || temp.IndexOf("-") == 0 || temp.IndexOf("+0") == 0 || temp.IndexOf("=") == 0)
            {
                if (IsNum(temp))
                {
                    return temp;
                }
                else
                    return string.Format("\"{0}\"\t", temp);
            }

            // Values holding a comma, quote, CR or LF, or with leading or trailing white space,
            // are wrapped in quotes with a tab after the closing quote. An empty string falls
            // through unchanged.
            if (temp.IndexOf(',') >= 0)
            {
                return string.Format("\"{0}\"\t", temp);
            }
            else if (temp.IndexOf("\"") >= 0)
            {
                return string.Format("\"{0}\"\t", temp);
            }
            else if (temp.IndexOf("\r") >= 0)
            {
                return string.Format("\"{0}\"\t", temp);
            }
            else if (temp.IndexOf("\n") >= 0)
            {
                return string.Format("\"{0}\"\t", temp);
            }
            else if (temp.IndexOf("\"") >= 0)
            {
                return string.Format("\"{0}\"\t", temp);
            }
            else if (temp != temp.Trim())
            {
                return string.Format("\"{0}\"\t", temp);
            }
            return temp;
        }

        /// <summary>
        /// Convert.ToDecimal parses with the current culture, so what counts as a number follows
        /// its separators. Any exception means the value is not a number.
        /// </summary>
        private static bool IsNum(object num)
        {
            try
            {
                Convert.ToDecimal(num);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
