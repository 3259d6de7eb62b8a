using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// Symmetric encryption for config files: AES-256-CBC with PKCS7 padding. The AES key is the
    /// SHA-256 of the key string, and every message starts with its own random 16-byte IV, followed
    /// by the cipher text of the UTF-8 bytes.
    /// </summary>
    public static class CryptoUtility
    {
        /// <summary>
        /// The key the server's config is encrypted with; DataService stores the decoded config again
        /// under the same key.
        /// </summary>
        private const string ConfigKey = "CONFIG_ENCRYPTION_KEY_PLACEHOLDER";

        private const int IVSize = 16;

        public static byte[] Encrypt(string data, string key)
        {
            using (var aes = CreateAes(key))
            {
                aes.GenerateIV();

                using (var stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);

                    using (var encryptor = aes.CreateEncryptor())
                    using (var crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(data);
                        crypto.Write(bytes, 0, bytes.Length);
                        crypto.FlushFinalBlock();
                    }

                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Throws CryptographicException when the data was not made by Encrypt with the same key.
        /// </summary>
        public static string Decrypt(byte[] data, string key)
        {
            if (data == null || data.Length < IVSize)
                throw new CryptographicException("Encrypted data is too short.");

            using (var aes = CreateAes(key))
            {
                var iv = new byte[IVSize];
                Array.Copy(data, iv, IVSize);
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor())
                {
                    var bytes = decryptor.TransformFinalBlock(data, IVSize, data.Length - IVSize);
                    return Encoding.UTF8.GetString(bytes);
                }
            }
        }

        /// <summary>
        /// The server sends the config as base64 of the bytes Encrypt makes with the config key.
        /// </summary>
        public static string DecryptFromBase64String(string data)
        {
            return Decrypt(Convert.FromBase64String(data), ConfigKey);
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
