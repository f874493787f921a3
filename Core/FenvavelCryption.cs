using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Core
{
    /// <summary>
    /// AES with a key and IV derived from the key and the salt, so the same text, key and salt
    /// always give the same Base64 text.
    /// </summary>
    public class FenvavelCryption
    {
        private string key;

        public FenvavelCryption(string key)
        {
            this.key = key;
        }

        public string Encrypt(string text, string salt)
        {
            // The salt is hashed first, as the derivation wants at least eight bytes of it.
            byte[] saltBytes;
            using (SHA256 sha = SHA256.Create())
            {
                saltBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(salt));
            }

            using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, saltBytes, 1000))
            using (Aes aes = Aes.Create())
            {
                aes.Key = derived.GetBytes(32);
                aes.IV = derived.GetBytes(16);

                using (MemoryStream output = new MemoryStream())
                {
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(text);
                        crypto.Write(plain, 0, plain.Length);
                    }

                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }
    }
}
