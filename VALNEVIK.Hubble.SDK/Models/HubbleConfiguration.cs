/*
 * Immutable holder for the values given to native initialization: each property is set once in the
 * constructor and read by the service when it starts.
 */
namespace VALNEVIK.Hubble.SDK.Models
{
    public class HubbleConfiguration : IHubbleConfiguration
    {
        /// <summary>
        /// Arguments are stored as given, with no null or empty checks, and reach the native call
        /// unchanged.
        /// </summary>
        public HubbleConfiguration(string appIdentifier, string apiKey, string environmentId, string buildNumber, string displayVersion, string clientId)
        {
            AppIdentifier = appIdentifier;
            ApiKey = apiKey;
            EnvironmentId = environmentId;
            BuildNumber = buildNumber;
            DisplayVersion = displayVersion;
            ClientId = clientId;
        }

        public string AppIdentifier { get; private set; }
        public string ApiKey { get; private set; }
        public string EnvironmentId { get; private set; }
        public string BuildNumber { get; private set; }
        public string DisplayVersion { get; private set; }
        public string ClientId { get; private set; }
    }
}
