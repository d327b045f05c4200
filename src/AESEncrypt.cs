/*
 * Encrypts text with AES under a fixed key and IV and returns it as base 64. DecryptString
 * reverses EncryptToString, so a stored value decrypts only while both byte arrays stay unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Encrypts the password kept in the registry with AES and returns it as base 64 text.
    /// </summary>
    class AESEncrypt
    {
        /// <summary>
        /// AES needs a key of 16, 24 or 32 bytes and a 16-byte IV, and any other length makes
        /// CreateEncryptor and CreateDecryptor throw.
        /// </summary>
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("ConnectAddInRegistryPasswordKey!");
        private static readonly byte[] Vector = Encoding.ASCII.GetBytes("AddInSettingsIV!");

        public string EncryptToString(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, Vector))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public string DecryptString(string encrypted)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, Vector))
            {
                // Input that isn't valid base 64 throws FormatException here, before any
                // decryption is tried.
                byte[] cipher = Convert.FromBase64String(encrypted);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
