using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Holds the database's encryption key (from the API server) and decrypts the secrets stored with it:
    /// Base64 of a 16-byte IV followed by the AES-CBC cipher text.
    /// </summary>
    public static class SecretHelper
    {
        private static byte[] _key;

        public static bool IsInitialized => _key != null;

        /// <summary>
        /// The key as the server gives it, in Base64.
        /// </summary>
        public static void SetKey(string key)
        {
            _key = Convert.FromBase64String(key.Trim().Trim('"'));
        }

        public static void ClearKey()
        {
            _key = null;
        }

        /// <summary>
        /// Without a key, or for an empty text, throws.
        /// </summary>
        public static string Decrypt(string text)
        {
            if (_key == null)
                throw new InvalidOperationException("Šifrovací klíč databáze není načten.");
            return Decrypt(text, _key);
        }

        /// <summary>Base64 of a 16-byte IV followed by the AES-CBC cipher text, decrypted with the key given.</summary>
        internal static string Decrypt(string text, byte[] key)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}
