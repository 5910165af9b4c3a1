/*
 * Read-only settings for the framework: OAuth server and client credentials, developer keys,
 * online API endpoints, and upload size and timeout limits.
 */
using System.Collections.Generic;
namespace VALNEVIK.Common.Configuration
{
    public interface IFrameworkConfiguration
    {
        int ProductId { get; }

        string AuthenticationServer { get; }

        string ClientId { get; }

        string ClientSecret { get; }

        string DevKey { get; }

        string Scopes { get; }

        string OnlineApiUrl { get; }

        string OnlineApiDevKey { get; }

        string PracticeOnlineClientId { get; }

        string PracticeOnlineScopes { get; }

        string PracticeOnlineRedirectUri { get; }

        int MaxUploadFileSize { get; }

        int UploadFileTimeout { get; }
    }

    /// <summary>
    /// Kept apart from the framework settings; it exposes only a string-to-string map.
    /// </summary>
    public interface IServiceAccountsConfig
    {
        Dictionary<string, string> AccountsMap { get; }
    }
}
