using System;
using System.Security.Cryptography;
using System.Text;

namespace VMCommon
{
    /// <summary>
    /// The reversible cipher of the licence records: AES with a key derived from the key text, a
    /// fresh IV in front of the cipher bytes, all written as Base64 text. Only the same key gives the
    /// text back.
    /// </summary>
    public static class VMStringCipher
    {
        private static readonly byte[] salt = Encoding.UTF8.GetBytes("VMStringCipher");

        public static string Encrypt(string text, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, aes.IV.Length);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Throws when the text is not one that Encrypt gave or the key is not the one it used.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(key))
            {
                byte[] iv = new byte[aes.IV.Length];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, salt, 1000))
            {
                aes.Key = derived.GetBytes(32);
            }
            return aes;
        }
    }
}
