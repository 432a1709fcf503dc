/*
 * Encodes a string's UTF-8 bytes as Base64 text through one static helper method.
 */
using System;
using System.Text;

    public class Base64
    {
        /// <summary>
        /// 把字符串的UTF-8字节编码为Base64
        /// </summary>
        public static string EncodeBase64(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
    }
