/*
 * Turns strings into uppercase hexadecimal text in two ways: DES encryption in CBC mode with a
 * fixed key and IV, which Decrypt reverses, or an MD5 hash, optionally with a prefix string.
 * Encrypt and Decrypt share the static key and IV fields and the same Encoding.Default byte
 * conversion. Text encrypted by one therefore comes back through the other only while those three
 * stay the same.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Library.Common
{
    /// <summary>
    /// 加密解密类
    /// </summary>
    public static class DencryptHelper
    {
        #region 基本加密与解密方法
        //8字节密钥
        private static byte[] _Key = new byte[8] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        //8字节向量
        private static byte[] _IV = new byte[8] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Encrypt(string input)
        {
            // A new provider is made per call, but its key and IV always come from the shared
            // static fields, so the same input always gives the same output.
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            byte[] inputBytes = Encoding.Default.GetBytes(input);
            provider.Key = _Key;
            provider.IV = _IV;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            cStream.Write(inputBytes, 0, inputBytes.Length);
            // FlushFinalBlock pads and writes the last block; without it an input shorter than 8
            // bytes would produce no output. With the default PKCS7 padding a 5-byte input gives 8
            // bytes of ciphertext and an 8-byte input gives 16.
            cStream.FlushFinalBlock();
            StringBuilder sb = new StringBuilder();
            foreach (var item in mStream.ToArray())
            {
                // Each byte becomes two uppercase hex digits, so 8 bytes of ciphertext give a
                // 16-character string.
                sb.AppendFormat("{0:X2}", item);
                
            }
            return sb.ToString();
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Decrypt(string input)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            // The hex text is read in pairs; integer division drops an odd trailing character, so
            // a 17-character string yields 8 bytes.
            int len = input.Length / 2;
            byte[] inputBytes = new byte[len];
            for (int x = 0; x < len; x++)
            {
                // Base-16 parsing accepts upper or lower case digits and throws FormatException on
                // any other character.
                inputBytes[x] = (byte)Convert.ToInt32(input.Substring(x * 2, 2), 16);

            }
            provider.Key = _Key;
            provider.IV = _IV;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, provider.CreateDecryptor(), CryptoStreamMode.Write);

            cStream.Write(inputBytes, 0, inputBytes.Length);
            // Here the padding is checked and stripped. Ciphertext whose length is not a multiple
            // of 8 bytes throws CryptographicException at this call.
            cStream.FlushFinalBlock();
            return Encoding.Default.GetString(mStream.ToArray());
        }

        #region Md5加密算法

        /// <summary>
        /// Md5加密算法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string MD5Encrypt(string input)
        {
            byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
            // MD5 always yields 16 bytes, so the result is always 32 uppercase hex characters.
            byte[] hashBytes = MD5.Create().ComputeHash(inputBytes);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Md5加密算法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string MD5Encrypt(string input,string offset)
        {
            // The offset is prepended before hashing, so MD5Encrypt("b", "a") gives the same hash
            // as MD5Encrypt("ab").
            byte[] inputBytes = System.Text.Encoding.Default.GetBytes(offset + input);
            byte[] hashBytes = MD5.Create().ComputeHash(inputBytes);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
        #endregion 

        #endregion
    }
}
