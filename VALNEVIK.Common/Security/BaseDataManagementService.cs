using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace VALNEVIK.Common.Security
{
    /// <summary>
    /// Encrypts with a cipher key read from the key store library (KeyDataStore.dll, or
    /// KeyDataStore64.dll in a 64-bit process) in the service location, the application folder by
    /// default: its five rows are joined in the order 1, 0, 4, 3 and the key is the characters at
    /// the Seeds positions. Without a key store both directions give an empty string. The key is
    /// read on first use, so the subclass's Seeds and EncryptionService are set by then.
    /// </summary>
    public abstract class BaseDataManagementService : IDataManagementService
    {
        private const int Rows = 5;
        private const int MaxStringLength = 130;

        private readonly byte[] _salt;
        private readonly string _serviceLocationPath;
        private string _cipherKey;

        protected BaseDataManagementService(byte[] salt)
            : this(salt, AppDomain.CurrentDomain.BaseDirectory)
        {
        }

        protected BaseDataManagementService(byte[] salt, string serviceLocationPath)
        {
            _salt = salt;
            _serviceLocationPath = serviceLocationPath;
        }

        public abstract List<int> Seeds { get; }

        public abstract IEncryptionService EncryptionService { get; }

        public string EncryptData(string dataToEncrypt)
        {
            return string.IsNullOrEmpty(dataToEncrypt) || string.IsNullOrEmpty(CipherKey)
                ? string.Empty
                : EncryptionService.Encrypt(dataToEncrypt, CipherKey, _salt);
        }

        public string DecryptData(string dataToDecrypt)
        {
            return string.IsNullOrEmpty(dataToDecrypt) || string.IsNullOrEmpty(CipherKey)
                ? string.Empty
                : EncryptionService.Decrypt(dataToDecrypt, CipherKey, _salt);
        }

        private string CipherKey
        {
            get
            {
                if (_cipherKey == null)
                {
                    var rows = ReadKeyStore();
                    var cipher = rows.Count == Rows ? rows[1] + rows[0] + rows[4] + rows[3] : string.Empty;
                    _cipherKey = cipher.Length == 0 ? string.Empty : new string(Seeds.Select(seed => cipher[seed]).ToArray());
                }

                return _cipherKey;
            }
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllname);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);

        [return: MarshalAs(UnmanagedType.I1)]
        private delegate bool GetData(int index, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder key);

        private List<string> ReadKeyStore()
        {
            var rows = new List<string>();
            var path = Path.Combine(_serviceLocationPath ?? string.Empty, IntPtr.Size == 8 ? "KeyDataStore64.dll" : "KeyDataStore.dll");
            if (!File.Exists(path))
            {
                return rows;
            }

            var library = LoadLibrary(path);
            try
            {
                var getData = (GetData)Marshal.GetDelegateForFunctionPointer(GetProcAddress(library, "GetData"), typeof(GetData));
                for (var i = 0; i < Rows; i++)
                {
                    var row = new StringBuilder(MaxStringLength, MaxStringLength);
                    getData(i, row);
                    rows.Add(row.ToString().Trim());
                }
            }
            finally
            {
                FreeLibrary(library);
            }

            return rows;
        }
    }
}
