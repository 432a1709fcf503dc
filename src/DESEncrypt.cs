/*
 * Encrypts and decrypts strings with DES, using the first 8 characters of a key string as both the
 * DES key and the IV, with ciphertext passed as Base64. The one-argument overloads read the static
 * key, which the static constructor sets and the Key property can replace for all later calls. The
 * two-argument overloads take the key string on each call. Text is UTF-8 on both sides, so output
 * from either DesEncrypt reads back through a DesDecrypt given the same first 8 characters.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Security;
/// <summary>
/// DESEncrypt 的摘要说明
/// </summary>
public sealed class DESEncrypt
{
    /// <summary>
    /// Shared by all callers, so a change made through Key affects every later one-argument call.
    /// </summary>
    private static string key;
    static DESEncrypt()
    {
        //定义密钥
        key = "qaz_wsx3";
    }
    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private DESEncrypt()
    {
    }
    public static string Key
    {
        get
        {
            return key;
        }
        set
        {
            key = value;
        }
    }
    /// <summary>
    /// 加密方法
    /// </summary>
    /// <param name="encryptString">待加密的密文</param>
    /// <returns></returns>
    public static string DesEncrypt(string encryptString)
    {
        // Substring throws when the key has fewer than 8 characters. DES needs exactly 8 key
        // bytes, so non-ASCII characters among those 8 make CreateEncryptor fail.
        byte[] keys = Encoding.UTF8.GetBytes(key.Substring(0, 8));
        // The same 8 bytes also serve as the IV for the default CBC mode, so identical plaintext
        // under one key gives identical output.
        byte[] iv = keys;
        byte[] rgbKey = Encoding.UTF8.GetBytes(encryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(keys, iv), CryptoStreamMode.Write);
        cStream.Write(rgbKey, 0, rgbKey.Length);
        // Writes the last, PKCS7-padded block; without this call it would not reach mStream.
        // Padding turns 3 input bytes into 8 output bytes, and 8 input bytes into 16.
        cStream.FlushFinalBlock();
        return Convert.ToBase64String(mStream.ToArray());
    }

    /// <summary>
    /// 加密方法
    /// </summary>
    /// <param name="encryptString">待加密的密文</param>
    /// <returns></returns>
    public static string DesEncrypt(string encryptString,string keys)
    {
        // Only the first 8 characters of keys are used, so the 10-digit time string and the
        // 20-character GUID slice passed in by Verifier each contribute just their first 8.
        byte[] keyss = Encoding.UTF8.GetBytes(keys.Substring(0, 8));
        byte[] iv = keyss;
        byte[] rgbKey = Encoding.UTF8.GetBytes(encryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(keyss, iv), CryptoStreamMode.Write);
        cStream.Write(rgbKey, 0, rgbKey.Length);
        cStream.FlushFinalBlock();
        return Convert.ToBase64String(mStream.ToArray());
    }

    /// <summary>
    /// 解密方法
    /// </summary>
    /// <param name="decryptString">待解密的密文</param>
    /// <returns></returns>
    public static string DesDecrypt(string decryptString)
    {
        byte[] keys = Encoding.UTF8.GetBytes(key.Substring(0, 8));
        byte[] iv = keys;
        // The input must be Base64 for a whole number of 8-byte blocks; otherwise FromBase64String
        // or FlushFinalBlock throws.
        byte[] rgbKey =Convert.FromBase64String(decryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(keys, iv), CryptoStreamMode.Write);
        cStream.Write(rgbKey, 0, rgbKey.Length);
        cStream.FlushFinalBlock();
        return Encoding.UTF8.GetString(mStream.ToArray());
    }

    /// <summary>
    /// 解密方法
    /// </summary>
    /// <param name="decryptString">待解密的密文</param>
    /// <returns></returns>
    public static string DesDecrypt(string decryptString,string keys)
    {
        // This local key hides the static field of the same name for the rest of this overload.
        byte[] key = Encoding.UTF8.GetBytes(keys.Substring(0, 8));
        byte[] iv = key;
        byte[] rgbKey = Convert.FromBase64String(decryptString);
        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(key, iv), CryptoStreamMode.Write);
        cStream.Write(rgbKey, 0, rgbKey.Length);
        cStream.FlushFinalBlock();
        return Encoding.UTF8.GetString(mStream.ToArray());
    }
}
