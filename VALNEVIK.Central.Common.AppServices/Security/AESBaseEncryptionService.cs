/*
 * Implements IEncryptionService by forwarding every call to the static AESEncryptionHelper. Its
 * only addition is the choice of salt. Overloads that take a salt, or a key and IV, pass them
 * through unchanged. Overloads without one use DefaultSalt, which each subclass supplies.
 */
using VALNEVIK.Common.Security;

namespace VALNEVIK.Central.Common.AppServices.Security
{
    public abstract class AESBaseEncryptionService : IEncryptionService
    {
        /// <summary>
        /// Read on every default-salt call, so a subclass must return the same bytes each time or
        /// earlier ciphertext will not decrypt.
        /// </summary>
        public abstract byte[] DefaultSalt { get; }

        #region Byte Encryption/Decryption

        public byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv)
        {
            return AESEncryptionHelper.Encrypt(clearData, key, iv);
        }

        #endregion

        #region String Encryption/Decryption

        public string Encrypt(string clearText, string password, byte[] salt)
        {
            return AESEncryptionHelper.Encrypt(clearText, password, salt);
        }

        /// <summary>
        /// Gives the same result as the three-argument overload called with DefaultSalt: UTF-16
        /// text, PBKDF2-derived key and IV, Base64 output.
        /// </summary>
        public string Encrypt(string clearText, string password)
        {
            return AESEncryptionHelper.Encrypt(DefaultSalt, clearText, password);
        }

        #endregion

        #region File Encryption/Decryption

        public byte[] Encrypt(byte[] clearData, string password)
        {
            return AESEncryptionHelper.Encrypt(DefaultSalt, clearData, password);
        }

        /// <summary>
        /// Streams the file through the cipher in BufferSize chunks; fileOut is created or
        /// overwritten.
        /// </summary>
        public void Encrypt(string fileIn, string fileOut, string password)
        {
            AESEncryptionHelper.Encrypt(DefaultSalt, fileIn, fileOut, password);
        }

        #endregion

        #region Byte Decryption/Decryption

        public byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
        {
            return AESEncryptionHelper.Decrypt(cipherData, key, iv);
        }

        #endregion

        #region String Decryption/Decryption

        public string Decrypt(string cipherText, string password, byte[] salt)
        {
            return AESEncryptionHelper.Decrypt(cipherText, password, salt);
        }

        /// <summary>
        /// Expects Base64 input; text that is not Base64 throws FormatException from
        /// Convert.FromBase64String.
        /// </summary>
        public string Decrypt(string cipherText, string password)
        {
            return AESEncryptionHelper.Decrypt(DefaultSalt, cipherText, password);
        }

        #endregion

        #region File Decryption/Decryption

        public byte[] Decrypt(byte[] cipherData, string password)
        {
            return AESEncryptionHelper.Decrypt(DefaultSalt, cipherData, password);
        }

        public void Decrypt(string fileIn, string fileOut, string password)
        {
            AESEncryptionHelper.Decrypt(DefaultSalt, fileIn, fileOut, password);
        }

        #endregion
    }
}
