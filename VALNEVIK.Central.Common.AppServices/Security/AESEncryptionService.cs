/*
 * Fixes DefaultSalt to one static array, so every instance's default-salt calls share one salt.
 */
namespace VALNEVIK.Central.Common.AppServices.Security
{
    public class AESEncryptionService : AESBaseEncryptionService
    {
        private static readonly byte[] Salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public override byte[] DefaultSalt => Salt;
    }
}
