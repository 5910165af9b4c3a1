/*
 * Client variant of the base data management service that supplies a fixed seed list and its own
 * EncryptionService. Both constructors forward to the base and then call Init, so
 * EncryptionService is null until the base constructor has returned.
 */
using System.Collections.Generic;
using VALNEVIK.Common.Security;

namespace VALNEVIK.Client.Common.Security
{
    public class DataManagementService : BaseDataManagementService
    {
        /// <summary>
        /// Holds 65 entries, 1 through 65 in order. The list is static and shared by all instances.
        /// </summary>
        private static readonly List<int> ClientSeeds = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,   
                                                                        11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 
                                                                        22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 
                                                                        33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 
                                                                        44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 
                                                                        55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65 };

        private IEncryptionService _clientEncryptionService;
        public override List<int> Seeds
        {
            // The same mutable list instance is returned on every call, so a change made by any
            // caller is seen by every instance.
            get { return ClientSeeds; }
        }

        public override IEncryptionService EncryptionService
        {
            get { return _clientEncryptionService; }
        }

        public DataManagementService(byte[] salt)
            : base(salt)
        {
            Init();
        }

        public DataManagementService(byte[] salt, string serviceLocationPath)
            : base(salt, serviceLocationPath)
        {
            Init();
        }

        private void Init()
        {
            _clientEncryptionService = new EncryptionService();
        }
    }
}
