using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VALNEVIK.Common.Helpers
{
    /// <summary>
    ///     Utility class responsible for exposing all the encryption and decryption operations
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class EncryptionHelper
    {
        #region Constants

        /// <summary>
        /// PBKDF2 iteration count; changing it derives different keys, so data encrypted before the
        /// change can no longer be decrypted.
        /// </summary>
        public const int Iterations = 4096;
        /// <summary>
        /// Chunk size for the file loops; it has no effect on the output bytes, only on memory per
        /// read.
        /// </summary>
        public const int BufferSize = 4096;

        #endregion

        /// <summary>
        ///     Encrypts a block of data
        /// </summary>
        /// <param name="clearData">The data to encrypt</param>
        /// <param name="key">A key to use for the encryption</param>
        /// <param name="iv">An IV to use for the encryption</param>
        /// <returns>A byte array containing the encrypted data</returns>
        public static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv)
        {
            // Closing the CryptoStream flushes the final padded block into the MemoryStream, so
            // ToArray must come after that close and not inside the inner using.
            using (var ms = new MemoryStream())
            {
                // Key and IV lengths must be valid for Rijndael; the derived overloads use 32
                // bytes for the key and 16 for the IV, giving a 256-bit key and a 128-bit block
                // IV.
                var alg = Rijndael.Create();
                alg.Key = key;
                alg.IV = iv;

                using (var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(clearData, 0, clearData.Length);
                    cs.Close();
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        ///     Encrypts a string and returns the result Base64 encoded
        /// </summary>
        /// <param name="clearText">The text to encrypt</param>
        /// <param name="password">A password that will be used as the basis of a 256-bit AES key</param>
        /// <param name="salt">A cryptographic salt to use</param>
        /// <returns> A Base64 encoded string containing the encrypted version of the clear text</returns>
        public static string Encrypt(string clearText, string password, byte[] salt)
        {
            // Argument order differs from the overload it calls; both orders are kept so either
            // call style compiles.
            return Encrypt(salt, clearText, password);
        }

        public static string Encrypt(byte[] salt, string clearText, string password)
        {
            // Text is encoded as UTF-16 (Encoding.Unicode); Decrypt must decode with the same
            // encoding, or the text comes back garbled.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            // The key is read first and then the IV from the same derive stream, so the order of
            // the two GetBytes calls fixes which bytes become the key; swapping them breaks
            // decryption of existing data.
            byte[] encryptedData = Encrypt(clearBytes,
                rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Same derivation as the string overload, but raw bytes in and out with no Base64 step.
        /// </summary>
        public static byte[] Encrypt(byte[] salt, byte[] clearData, string password)
        {
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            return Encrypt(clearData, rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));
        }

        /// <summary>
        ///     Encrypts a file
        /// </summary>
        /// <param name="salt">A cryptographic salt to use</param>
        /// <param name="fileIn">The full path to the file to encrypt</param>
        /// <param name="fileOut">The full path to the output file</param>
        /// <param name="password">A password that will be used as the basis of a 256-bit AES key</param>
        public static void Encrypt(byte[] salt, string fileIn, string fileOut, string password)
        {
            // FileMode.Create truncates or creates fileOut, so passing the same path as fileIn
            // would destroy the input.
            using (var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read))
            {
                using (var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write))
                {
                    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
                    var alg = Rijndael.Create();
                    alg.Key = rfc2898DeriveBytes.GetBytes(32);
                    alg.IV = rfc2898DeriveBytes.GetBytes(16);

                    using (var cs = new CryptoStream(fsOut, alg.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var buffer = new byte[BufferSize];
                        int read;

                        // A final Read returning 0 writes an empty chunk, which does nothing, and
                        // ends the loop; an empty input file still produces one full padding
                        // block.
                        do
                        {
                            read = fsIn.Read(buffer, 0, BufferSize);
                            cs.Write(buffer, 0, read);
                        } while (read != 0);

                        // Closing the CryptoStream writes the last padded block; skipping it
                        // leaves the file truncated and undecryptable.
                        cs.Close();
                        fsIn.Close();
                    }
                }
            }
        }

        /// <summary>
        ///     Decrypts a block of encrypted data
        /// </summary>
        /// <param name="cipherData">The encrypted data</param>
        /// <param name="key">The key that was used for the encryption</param>
        /// <param name="iv">The IV that was used for the encryption</param>
        /// <returns>A byte array containing the decrypted data</returns>
        public static byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
        {
            // Decryption checks the padding when the CryptoStream is closed, so a wrong password
            // or salt usually throws CryptographicException here instead of returning garbage.
            using (var ms = new MemoryStream())
            {
                var alg = Rijndael.Create();
                alg.Key = key;
                alg.IV = iv;

                using (var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(cipherData, 0, cipherData.Length);
                    cs.Close();
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        ///     Decrypts a block of encrypted data using the Base64 string encoding
        /// </summary>
        /// <param name="cipherText">The Base64 encoded ciphertext</param>
        /// <param name="password">The password that was used for the encryption</param>
        /// <param name="salt">The salt that was used for the encryption</param>
        /// <returns>The decrypted string</returns>
        public static string Decrypt(string cipherText, string password, byte[] salt)
        {
            return Decrypt(salt, cipherText, password);
        }

        public static string Decrypt(byte[] salt, string cipherText, string password)
        {
            // Throws FormatException when cipherText is not valid Base64.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            // Key and IV must come from the same password, salt and iteration count, read in the
            // same order as in Encrypt.
            byte[] decryptedData = Decrypt(cipherBytes,
                rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }

        public static byte[] Decrypt(byte[] salt, byte[] cipherData, string password)
        {
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
            return Decrypt(cipherData, rfc2898DeriveBytes.GetBytes(32), rfc2898DeriveBytes.GetBytes(16));
        }

        /// <summary>
        ///     Decrypts a file
        /// </summary>
        /// <param name="salt">The salt that was used for the encryption</param>
        /// <param name="fileIn">The full path to the file to decrypt</param>
        /// <param name="fileOut">The full path to the output file</param>
        /// <param name="password">The password that was used for the encryption</param>
        public static void Decrypt(byte[] salt, string fileIn, string fileOut, string password)
        {
            // As with file encryption, fileOut is truncated before any decryption happens, so a
            // failed decrypt leaves a partial or empty output file.
            using (var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read))
            {
                using (var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write))
                {
                    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, salt, Iterations);
                    var alg = Rijndael.Create();
                    alg.Key = rfc2898DeriveBytes.GetBytes(32);
                    alg.IV = rfc2898DeriveBytes.GetBytes(16);

                    using (var cs = new CryptoStream(fsOut, alg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        var buffer = new byte[BufferSize];
                        int read;

                        do
                        {
                            read = fsIn.Read(buffer, 0, BufferSize);
                            cs.Write(buffer, 0, read);
                        } while (read != 0);

                        // Padding is validated on this close; a mismatched password makes it throw
                        // after part of the plaintext has been written.
                        cs.Close();
                        fsIn.Close();
                    }
                }
            }
        }
    }
}
