/*
 * Implements the encryption service by forwarding every call unchanged to the static
 * EncryptionHelper, so the only thing a subclass adds is the salt it supplies. The key-and-IV
 * overloads use no salt at all. The password overloads either take a salt or fall back to
 * DefaultSalt.
 */
using VALNEVIK.Common.Helpers;

namespace VALNEVIK.Common.Security
{
    /// <summary>
    /// Hands each call to EncryptionHelper; overloads without a salt use the subclass's DefaultSalt.
    /// </summary>
    public abstract class BaseEncryptionService : IEncryptionService
    {
        /// <summary>
        /// Read on every salt-less call, both when encrypting and when decrypting.
        /// </summary>
        public abstract byte[] DefaultSalt { get; }

        public byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv)
        {
            return EncryptionHelper.Encrypt(clearData, key, iv);
        }

        public string Encrypt(string clearText, string password, byte[] salt)
        {
            return EncryptionHelper.Encrypt(clearText, password, salt);
        }

        public string Encrypt(string clearText, string password)
        {
            // In the DefaultSalt overloads the salt goes first, unlike the explicit-salt overload
            // above, which passes it last.
            return EncryptionHelper.Encrypt(DefaultSalt, clearText, password);
        }

        public byte[] Encrypt(byte[] clearData, string password)
        {
            return EncryptionHelper.Encrypt(DefaultSalt, clearData, password);
        }

        public void Encrypt(string fileIn, string fileOut, string password)
        {
            EncryptionHelper.Encrypt(DefaultSalt, fileIn, fileOut, password);
        }

        public byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
        {
            return EncryptionHelper.Decrypt(cipherData, key, iv);
        }

        public string Decrypt(string cipherText, string password, byte[] salt)
        {
            return EncryptionHelper.Decrypt(cipherText, password, salt);
        }

        public string Decrypt(string cipherText, string password)
        {
            return EncryptionHelper.Decrypt(DefaultSalt, cipherText, password);
        }

        public byte[] Decrypt(byte[] cipherData, string password)
        {
            return EncryptionHelper.Decrypt(DefaultSalt, cipherData, password);
        }

        public void Decrypt(string fileIn, string fileOut, string password)
        {
            EncryptionHelper.Decrypt(DefaultSalt, fileIn, fileOut, password);
        }
    }
}
