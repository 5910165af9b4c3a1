using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VALNEVIK.Central.Common.AppServices
{
    public static class AESEncryptionHelper
    {
        #region Constants

        /// <summary>
        /// PBKDF2 iteration count. Changing it changes the derived key and IV, so data encrypted
        /// before can no longer be decrypted.
        /// </summary>
        public const int Iterations = 4096;
        public const int BufferSize = 4096;

        #endregion

        #region Byte Encryption/Decryption

        // Encrypt a byte array into a byte array using a key and an IV 
        public static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv)
        {
            // Create a MemoryStream to accept the encrypted bytes
            using (var ms = new MemoryStream())
            {
                // Aes defaults to CBC with PKCS7 padding, so output grows to the next 16-byte
                // multiple: 20 bytes become 32, and 32 become 48.
                var alg = Aes.Create();
            
                // The key must be a valid AES length and the IV 16 bytes, or the setters throw.
                alg.KeySize = 256;
                alg.Key = key;
                alg.IV = iv;
            
                // Create a CryptoStream through which we are going to be processing our data. 
                using (var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Encrypt the data and write it to the memory stream.
                    cs.Write(clearData, 0, clearData.Length);
                    // Closing flushes the final padded block. ToArray still works after the
                    // MemoryStream is closed.
                    cs.Close();
                }
     
                return ms.ToArray();
            }
        }

        #endregion

        #region String Encryption/Decryption

        // Encrypt a string into a string using a password and use the salt to encrypt with
        public static string Encrypt(string clearText, string password, byte[] salt)
        {
            // This overload only reorders the arguments for the salt-first version.
            return Encrypt(salt, clearText, password);
        }

        // Encrypt a string into a string using a password
        public static string Encrypt(byte[] salt, string clearText, string password)
        {
            // First we need to turn the input strings into a byte array. 
            var clearData = Encoding.Unicode.GetBytes(clearText);

            // Create a key from the password and salt, use 32 bytes for the AES-256 key and 16 bytes for the IV
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);

            // Then, we need to turn the encrypted byte array into a string. 
            var encryptedData = Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));

            // Base64 of the ciphertext of the UTF-16 text, so Decrypt must use Encoding.Unicode
            // too.
            return Convert.ToBase64String(encryptedData);
        }

        #endregion

        #region File Encryption/Decryption

        // Encrypt bytes into bytes using a password 
        public static byte[] Encrypt(byte[] salt, byte[] clearData, string password)
        {
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);
            // The first 32 PBKDF2 bytes become the key and the next 16 the IV, so the order of the
            // GetBytes calls matters. The same password and salt always give the same key and IV.
            return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        // Encrypt a file into another file using a password
        public static void Encrypt(byte[] salt, string fileIn, string fileOut, string password)
        {
            // First we are going to open the file streams 
            var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            // FileMode.Create truncates an existing output file.
            var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            // Then we are going to derive a Key and an IV from the Password and create an algorithm 
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);
            var alg = Aes.Create();

            alg.KeySize = 256;
            alg.Key = pdb.GetBytes(32);
            // The same derivation order as the byte overloads, so files and byte arrays decrypt
            // each other.
            alg.IV = pdb.GetBytes(16);

            // Create a CryptoStream through which we are going to be processing our data. 
            // The input file is closed also when reading, writing or closing the CryptoStream fails.
            using (fsIn)
            using (var cs = new CryptoStream(fsOut, alg.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // Then we will read the input file in 4K chunks.
                var buffer = new byte[BufferSize];
                int read;
                do
                {
                    // The last pass writes a zero-length chunk before the loop ends, which writes
                    // nothing.
                    read = fsIn.Read(buffer, 0, BufferSize);
                    cs.Write(buffer, 0, read);
                }
                while (read != 0);
                // Close up
                cs.Close();
            }
            // fsOut is closed by closing the CryptoStream that wraps it.
            fsIn.Close();
        }

        #endregion

        #region Byte Decryption/Decryption

        // Decrypt a byte array into a byte array using a key and an IV 
        public static byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
        {
            // Create a MemoryStream that is going to accept the decrypted bytes 
            byte[] decryptedData;
            using (var ms = new MemoryStream())
            {
                var alg = Aes.Create();
                alg.KeySize = 256;
                alg.Key = key;
                alg.IV = iv;
            
                // Create a CryptoStream through which we are going to be processing our data. 
                using (var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // Decrypt the data and write it to the memory stream.
                    cs.Write(cipherData, 0, cipherData.Length);
                    cs.Close();
                }
                decryptedData = ms.ToArray();
            }
            return decryptedData;
        }

        #endregion

        #region String Decryption/Decryption

        // Decrypt a string into a string using a password and use the salt to encrypt with
        public static string Decrypt(string cipherText, string password, byte[] salt)
        {
            // This overload only reorders the arguments for the salt-first version.
            return Decrypt(salt, cipherText, password);
        }

        // Decrypt a string into a string using a password 
        public static string Decrypt(byte[] salt, string cipherText, string password)
        {
            // First we need to turn the input string into a byte array. 
            var cipherData = Convert.FromBase64String(cipherText);

            // Create a key from the password and salt, use 32 bytes for the AES-256 key and 16 bytes for the IV
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);

            // Decrypt the input bytes
            var decryptedData = Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));

            // Return the clear decrypted text as a string 
            return Encoding.Unicode.GetString(decryptedData);
        }

        #endregion
 
        #region File Decryption/Decryption

        // Decrypt a bytes into a bytes using a password 
        public static byte[] Decrypt(byte[] salt, byte[] cipherData, string password)
        {
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);
            // The key and IV are derived in the same order as Encrypt, or the data will not
            // round-trip.
            return Decrypt(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        // Decrypt a file into another file using a password 
        public static void Decrypt(byte[] salt, string fileIn, string fileOut, string password)
        {
            // First we are going to open the file streams 
            var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            // The output file is truncated even if decryption then fails.
            var fsOut = new FileStream(fileOut, FileMode.Create, FileAccess.Write);

            // Then we are going to derive a Key and an IV from the Password and create an algorithm 
            var pdb = new Rfc2898DeriveBytes(password, salt, Iterations);
            var alg = Aes.Create();

            alg.KeySize = 256;
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            // Create a CryptoStream through which we are going to be processing our data. 
            // The input file is closed also when reading, writing or closing the CryptoStream fails.
            using (fsIn)
            using (var cs = new CryptoStream(fsOut, alg.CreateDecryptor(), CryptoStreamMode.Write))
            {
                // Then we will read the input file in 4K chunks.
                var buffer = new byte[BufferSize];
                int read;
                do
                {
                    read = fsIn.Read(buffer, 0, BufferSize);
                    cs.Write(buffer, 0, read);
                }
                while (read != 0);
                // Close up
                cs.Close();
            }
            // fsOut is closed by closing the CryptoStream that wraps it.
            fsIn.Close();
        }

        #endregion
    }
}
