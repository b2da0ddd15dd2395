/*
 * Encrypts and decrypts strings with a 256-bit Rijndael key in CBC mode, derived from a
 * passphrase, and a fixed IV, carrying the ciphertext as Base64. Both methods derive the key the
 * same way with no salt, so text encrypted under one passphrase decrypts only under that same
 * passphrase. Empty input gives empty output in both directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GarmeVio
{
    public class ESETCrypto
    {
        /// <summary>
        /// These 16 characters give the 16 bytes that a 128-bit Rijndael block, the RijndaelManaged
        /// default, needs as its IV.
        /// </summary>
        private const string IV = "asV92E74zt7QZGnN";
        private const Int32 keySize = 256;

        public static string encryptString(string inputText, string passPhrase)
        {
            if (inputText.Length < 1)
                return "";
            var initVectorBytes = Encoding.UTF8.GetBytes(IV);
            var inputTextBytes = Encoding.UTF8.GetBytes(inputText);
            var password = new PasswordDeriveBytes(passPhrase, null);
            // keySize / 8 is 256 / 8 = 32 key bytes, so AES-256-sized keys come out for any
            // passphrase length.
            var keyBytes = password.GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(inputTextBytes, 0, inputTextBytes.Length);
            // FlushFinalBlock pads and writes the last block; without it the final partial block
            // would be missing from memoryStream.
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string decryptString(string inputText, string passPhrase)
        {
            if (inputText.Length < 1)
                return "";
            // ASCII here and UTF8 in encryptString give identical bytes because every IV character
            // is ASCII.
            var initVectorBytes = Encoding.ASCII.GetBytes(IV);
            var cipherTextBytes = Convert.FromBase64String(inputText);
            var password = new PasswordDeriveBytes(passPhrase, null);
            var keyBytes = password.GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC };
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // The padded ciphertext is never shorter than the plaintext, so a buffer of its length
            // is large enough; decryptedByteCount trims the unused tail.
            var plainTextBytes = new byte[cipherTextBytes.Length];
            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();
            var plainText = Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            return plainText;
        }
    }
}
