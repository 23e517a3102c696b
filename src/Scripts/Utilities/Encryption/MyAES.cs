using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities.Encryption
{
    /// <summary>
    /// セーブデータの暗号化（AES、base64 の文字列）
    /// </summary>
    public static class MyAES
    {
        private const string Passphrase = "Nintsuku.SaveData.Key";

        private static byte[] Key()
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
            }
        }

        /// <summary>
        /// 暗号化。先頭 16 バイトが IV
        /// </summary>
        public static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key();
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(text);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    var result = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// 復号
        /// </summary>
        public static string Decrypt(string text)
        {
            var data = Convert.FromBase64String(text.Trim());
            using (var aes = Aes.Create())
            {
                aes.Key = Key();
                var iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
