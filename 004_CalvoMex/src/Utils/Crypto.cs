/*
 * Encrypts and decrypts text with AES under a shared secret. Both directions build their cipher
 * through CreateAes, which derives the same key from the secret, the fixed salt and the iteration
 * count, so only the IV has to travel with the cipher text. EncryptStringAES puts the IV it
 * generates in front of the output, and DecryptStringAES splits it off again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CalvoMex.Utils
{
    /// <summary>
    /// AES encryption of text under a shared secret. The key is derived from the secret; the output
    /// is Base64 of the random IV followed by the cipher text, so equal texts encrypt differently.
    /// </summary>
    public static class Crypto
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("CalvoMex");
        private const int Iterations = 1000;

        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            // Empty input is rejected just like null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException(nameof(plainText));
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException(nameof(sharedSecret));

            using (var aes = CreateAes(sharedSecret))
            using (var output = new MemoryStream())
            {
                aes.GenerateIV();
                // The IV goes out unencrypted ahead of the cipher text, where decryption reads it
                // back.
                output.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the final padded block, so the buffer is read
                // only after this block ends.
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Throws FormatException or CryptographicException when the text was not made by
        /// EncryptStringAES under the same secret.
        /// </summary>
        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException(nameof(cipherText));
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException(nameof(sharedSecret));

            var bytes = Convert.FromBase64String(cipherText);
            using (var aes = CreateAes(sharedSecret))
            {
                // AES blocks are 128 bits, so the IV is 16 bytes; encrypting "a" gives 16 IV bytes
                // plus one 16-byte block.
                var iv = new byte[aes.BlockSize / 8];
                // Input that holds only an IV, or less, carries no cipher text.
                if (bytes.Length <= iv.Length)
                    throw new CryptographicException("Cipher text is too short.");
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var input = new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static Aes CreateAes(string sharedSecret)
        {
            var aes = Aes.Create();
            using (var keyDerivation = new Rfc2898DeriveBytes(sharedSecret, Salt, Iterations))
                aes.Key = keyDerivation.GetBytes(aes.KeySize / 8);
            return aes;
        }
    }
}
