/*
 * Exposes a single read-only SerialNumber string.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    public interface ILicenseFileHelper
    {
        string SerialNumber { get; }
    }
}
