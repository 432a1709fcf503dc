/*
 * Encrypts and decrypts strings with AES in ECB mode with PKCS7 padding, passing ciphertext around
 * as Base64 text. AESEncrypt and AESDecrypt are static and share no state, so they can be called
 * in any order. A string round-trips only while both methods use the same key, mode and padding.
 * The constructor only stores its argument in the static InitVector, which is shared by every
 * instance.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES 的摘要说明
/// </summary>
public sealed class AES
{
    /// <summary>
    /// Static, so each new AES instance overwrites the value that all other instances see.
    /// </summary>
    public static byte[] InitVector;

    public AES(byte[] iv1)
    {
        byte[] inkey = iv1;
        InitVector = inkey;
    }

    #region AES 可逆加密解密算法

    /// <summary>
    /// 使用AES加密字符串
    /// </summary>
    /// <param name="normalTxt"> 待加密的字符串 </param>
    public static string AESEncrypt(string normalTxt)
    {

        using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
        {
            // The UTF-8 bytes of this literal are the AES key, and their count sets the key size.
            // AESDecrypt must use the same literal to read this output.
            aesProvider.Key = Encoding.UTF8.GetBytes("qaz_wsx3qaz_wsx3");
            // ECB takes no IV, so the same plaintext always produces the same Base64 output.
            aesProvider.Mode = CipherMode.ECB;//Specifies the mode, or block chaining (可选择：CBC，ECB)
            aesProvider.Padding = PaddingMode.PKCS7;//Specifies the padding mode (可选择：None，PKCS7，Zeros，ANSIX923，ISO10125)
            using (ICryptoTransform cryptoTransform = aesProvider.CreateEncryptor())
            {
                byte[] normalTxtBytes = Encoding.UTF8.GetBytes(normalTxt);
                // PKCS7 always adds 1 to 16 bytes, so a 5-byte input gives one 16-byte block and a
                // 16-byte input gives 32 bytes.
                byte[] resultBytes = cryptoTransform.TransformFinalBlock(normalTxtBytes, 0, normalTxtBytes.Length);
                aesProvider.Clear();
                aesProvider.Dispose();
                return Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
            }
        }
    }

    /// <summary>
    /// 使用AES解密字符串
    /// </summary>
    /// <param name="securityTxt"> 待解密的字符串 </param>
    public static string AESDecrypt(string securityTxt)
    {
        using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
        {
            aesProvider.Key = Encoding.UTF8.GetBytes("qaz_wsx3qaz_wsx3");
            aesProvider.Mode = CipherMode.ECB;//Specifies the mode, or block chaining (可选择：CBC，ECB)
            aesProvider.Padding = PaddingMode.PKCS7;//Specifies the padding mode (可选择：None，PKCS7，Zeros，ANSIX923，ISO10125)
            using (ICryptoTransform cryptoTransform = aesProvider.CreateDecryptor())
            {
                // Text that is not valid Base64 throws FormatException here. A wrong key or
                // damaged data usually fails the padding check in TransformFinalBlock with a
                // CryptographicException.
                byte[] securityTxtBytes = Convert.FromBase64String(securityTxt);
                byte[] resultBytes = cryptoTransform.TransformFinalBlock(securityTxtBytes, 0, securityTxtBytes.Length);
                aesProvider.Clear();
                return Encoding.UTF8.GetString(resultBytes);
            }
        }

    }
    #endregion
}
