using System.Text;
using VALNEVIK.Client.Common.Security;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Decrypts practice settings values with the key store's cipher key and the practice settings
    /// salt (the UTF-16 bytes of Tokens.PracticeSettingsSalt).
    /// </summary>
    public class CryptoHelper : ICryptoHelper
    {
        private readonly DataManagementService _dataManagementService =
            new DataManagementService(Encoding.Unicode.GetBytes(Tokens.PracticeSettingsSalt));

        public string DecryptPracticeSettingsValue(string cryptValue)
        {
            return _dataManagementService.DecryptData(cryptValue);
        }
    }
}
