using System;
using System.Security.Cryptography;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Holds the database encryption key (loaded by IntegrationHelper.EnsureEncryptionKey)
    /// and decrypts the integration secrets stored with it: Base64 of a 16-byte IV followed by the
    /// AES-CBC (PKCS7) cipher text. A key that is Base64 of 16, 24 or 32 bytes is used as it is,
    /// any other text through its SHA-256 hash.
    /// </summary>
    public static class SecretHelper
    {
        private static readonly object Sync = new object();
        private static byte[] _key;

        public static bool IsInitialized
        {
            get { lock (Sync) return _key != null; }
        }

        public static void SetKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("Šifrovací klíč je prázdný.", nameof(key));

            var text = key.Trim().Trim('"');
            byte[] bytes = null;
            try
            {
                bytes = Convert.FromBase64String(text);
            }
            catch (FormatException)
            {
            }

            if (bytes == null || (bytes.Length != 16 && bytes.Length != 24 && bytes.Length != 32))
            {
                using (var sha = SHA256.Create())
                    bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }

            lock (Sync) _key = bytes;
        }

        public static void ClearKey()
        {
            lock (Sync) _key = null;
        }

        /// <summary>
        /// Null or empty text comes back unchanged; without a loaded key it throws.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;

            byte[] key;
            lock (Sync) key = _key;
            if (key == null)
                throw new InvalidOperationException("Šifrovací klíč není načten.");

            var data = Convert.FromBase64String(cipherText);
            if (data.Length <= 16)
                throw new CryptographicException("Zašifrovaná hodnota je příliš krátká.");

            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                var iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, 16);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
