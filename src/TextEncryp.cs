/*
 * XORs each character with the key character at the same position, repeating the key as needed.
 * Because XOR undoes itself, TextDecrypt with the same key restores the text.
 */
using System;

class TextEncryp
{
    /// <summary>
    /// 加密
    /// </summary>
    public  static char[] TextEncrypt(String content, string secretKey)
    {
        //用 密钥作加密

        //取参数值
        char[] CA = content.ToCharArray();

        char[] SKcA = secretKey.ToCharArray();

        //进行异或运算

        for (int i = 0; i < CA.Length; i++)
        {
            // For example, 'A' (65) XOR key 'B' (66) gives 3, and 3 XOR 66 gives 65 again. An
            // empty key makes i % 0 throw.
            CA[i] = (char)((int)CA[i] ^ (int)SKcA[i % SKcA.Length]);
        }
        return CA;

    }

    /// <summary>
    /// 解密
    /// </summary>
    public static string TextDecrypt(char[] data, string secretKey)
    {
        char[] SKcA = secretKey.ToCharArray();
        for (int i = 0; i < data.Length; i++)
        {
            // The caller's array is changed in place before it is turned into a string.
            data[i] = (char)((int)data[i] ^ (int)SKcA[i % SKcA.Length]);
        }
        return new string(data);
    }
}
