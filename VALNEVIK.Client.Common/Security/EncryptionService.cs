/*
 * Client encryption service whose default salt is a fixed 13-byte static array, returned as the
 * same instance on every call.
 */
using VALNEVIK.Common.Security;

namespace VALNEVIK.Client.Common.Security
{
    public class EncryptionService : BaseEncryptionService
    {
        private static readonly byte[] ClientSalt = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };

        public override byte[] DefaultSalt
        {
            get { return ClientSalt; }
        }
    }
}
