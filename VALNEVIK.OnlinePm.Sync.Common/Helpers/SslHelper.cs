/*
 * Sets the process-wide TLS version for outgoing requests.
 */
using System.Net;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    public static class SslHelper
    {
        /// <summary>
        /// Outgoing requests use TLS 1.2.
        /// </summary>
        public static void SetSslVersion()
        {
            // The assignment replaces the allowed protocols rather than adding one, so older
            // versions are no longer offered on new connections.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
    }
}
