/*
 * Contract for getting the shared tracking service; HubbleFactory implements it.
 */
using VALNEVIK.Hubble.SDK.Services;

namespace VALNEVIK.Hubble.SDK.Factories
{
    public interface IHubbleFactory
    {
        IHubbleService GetHubbleService();
    }
}
