using System.Collections.Generic;

namespace VALNEVIK.Common.Security
{
    /// <summary>
    /// EncryptData and DecryptData take no key or salt, so text encrypted here has to be decrypted
    /// with the same configured parameters.
    /// </summary>
    public interface IDataManagementService
    {
        List<int> Seeds { get; }

        /// <summary>
        /// Encrypts data with DataManagement configuration related parameters
        /// </summary>
        /// <param name="dataToEncrypt">Data that need to be encrypted</param>
        /// <returns>Encrypted data</returns>
        string EncryptData(string dataToEncrypt);

        /// <summary>
        /// Decrypts data with DataManagement configuration related parameters
        /// </summary>
        /// <param name="dataToDecrypt">Data that need to be decrypted</param>
        /// <returns>Decrypted data</returns>
        string DecryptData(string dataToDecrypt);

        IEncryptionService EncryptionService { get; }
    }
}
