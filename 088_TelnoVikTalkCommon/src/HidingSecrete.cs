/*
 * Encrypts and decrypts UTF-8 strings with AES-CBC and PKCS7 padding using a base64-encoded key.
 * Ciphertext is base64 by default, or goes through the caller's encode/decode functions, which
 * must be inverses of each other.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TelnoVik.Talk.Common
{
    public static class HidingSecrete
    {
        public static string EncryptStringToBytes(string key, string text, Func<byte[], string> encode = null)
        {
            var textSource = Encoding.UTF8.GetBytes(text);
            return (encode ?? Convert.ToBase64String)(Get(key).CreateEncryptor().TransformFinalBlock(textSource, 0, textSource.Length));
        }

        public static string DecryptStringFromBytes(string key, string text, Func<string, byte[]> decode = null)
        {
            var encryptStringToBytes = (decode ?? Convert.FromBase64String)(text);
            var encryptStringInBytes = Get(key).CreateDecryptor().TransformFinalBlock(encryptStringToBytes, 0, encryptStringToBytes.Length);
            return Encoding.UTF8.GetString(encryptStringInBytes);
        }

        private static Aes Get(string key)
        {
            // The decoded key bytes set both Key and IV. The IV must be one 16-byte block, so the
            // key must decode to exactly 16 bytes or the IV setter throws.
            var bytes = Convert.FromBase64String(key);
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.KeySize = 128;
            aes.Key = bytes;
            aes.IV = bytes;
            return aes;
        }
    }
}
