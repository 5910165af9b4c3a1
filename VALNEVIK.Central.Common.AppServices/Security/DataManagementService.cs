/*
 * Builds a password and a salt from five rows read through a KeyService, then encrypts and
 * decrypts strings with the AES password-based service. The constructor locates the key store
 * library next to the app or in the local deploy folder and reads rows 0 to 4. It hands the rows
 * to CipherKeyService for the password and uses row 2 as the salt, so all key material is fixed
 * once per instance. EncryptData and DecryptData return an empty string when the password or the
 * input is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALNEVIK.Common.Security;

namespace VALNEVIK.Central.Common.AppServices.Security
{
    public class DataManagementService : IDataManagementService
    {
        // KeyDataStore dll contain a key that are used for encrypting 
        // lookup.bin at lookup connection managed resources.

        internal static string DllName => Is64BitProcess ? DllName64 : DllName32;
        
        /// <summary>
        /// Pointer size is 8 in a 64-bit process and 4 otherwise, so DllName picks
        /// KeyDataStore64.dll or KeyDataStore.dll to match the process.
        /// </summary>
        private static bool  Is64BitProcess => IntPtr.Size == 8;

        private const string DllName32 = "KeyDataStore.dll";

        private const string DllName64 = "KeyDataStore64.dll";
        
        private const int Rows = 5;

        private readonly string _cipherKey;
        
        private readonly byte[] _salt;
        
        // Encryption service
        private readonly IEncryptionService _encryptionService;
        
        // KeyDataStore.dll handler
        private readonly KeyService _keyService;

        /// <summary>
        /// Create an instance of DataManagementService
        /// </summary>
        public DataManagementService()
        {
            _encryptionService = new AESEncryptionService();
            
            var cipherKeyService = new CipherKeyService();
            var keyDataStoreLocator = new KeyDataStoreLocator();
            
            _keyService = new KeyService(keyDataStoreLocator.GetPath());
            var list = LoadKey();
            _cipherKey = cipherKeyService.ExtractCipherKey(list);
            // Row 2 is not part of the password; its trimmed text, encoded as UTF-16 at two bytes
            // per character, becomes the salt.
            _salt = Encoding.Unicode.GetBytes(list[2]);
        }

        /// <summary>
        /// Load Cipher key from a call to KeyDataStore.dll
        /// </summary>
        /// <returns></returns>
        private List<string> LoadKey()
        {
            var keys = new List<string>();
            for (var i = 0; i < Rows; i++)
            {
                // Each row is trimmed, so leading or trailing whitespace returned for a row never
                // reaches the password or salt.
                keys.Add(_keyService.GetData(i).Trim());
            }
            return keys;
        }

        /// <summary>
        /// Returns a fresh copy, so changes to this list do not affect the seeds used for
        /// extraction.
        /// </summary>
        public List<int> Seeds => new CipherKeyService().Seeds.ToList();

        public IEncryptionService EncryptionService => _encryptionService;

        // Encrypt data
        public string EncryptData(string dataToEncrypt)
        {
            if (string.IsNullOrEmpty(_cipherKey))
                return string.Empty;

            // Uses the string overload with an explicit salt, so the output is Base64 of AES over
            // the UTF-16 bytes of the text.
            return !string.IsNullOrEmpty(dataToEncrypt) 
                   ? _encryptionService.Encrypt(dataToEncrypt, _cipherKey, _salt) 
                   : string.Empty;
        }

        // Decrypt data
        public string DecryptData(string dataToDecrypt)
        {
            if (string.IsNullOrEmpty(_cipherKey))
                return string.Empty;

            return !string.IsNullOrEmpty(dataToDecrypt) 
                ? _encryptionService.Decrypt(dataToDecrypt, _cipherKey, _salt) 
                : string.Empty;
        }
    }
}
