/*
 * Contract for checking whether a product id is provisioned and for provisioning it online
 * asynchronously.
 */
using System.Threading.Tasks;

namespace VALNEVIK.Client.Common.OnlineClients
{
    public interface IOnlinePlugin
    {
        bool HasBeenProvisioned(int productId);
        Task<bool> ProvisionOnline(int productId);
    }
}
