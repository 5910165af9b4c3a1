/*
 * Read-only settings that the service forwards to native initialization; HubbleConfiguration
 * implements it.
 */
namespace VALNEVIK.Hubble.SDK.Models
{
    public interface IHubbleConfiguration
    {
        string AppIdentifier { get; }
        string ApiKey { get; }
        string EnvironmentId { get; }
        string BuildNumber { get; }
        string DisplayVersion { get; }
        string ClientId { get; }
    }
}
