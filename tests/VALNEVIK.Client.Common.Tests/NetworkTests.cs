/*
 * Tests the ping, online status and network context services against a local TestListener, without
 * reaching any outside host. ThroughProxy sets the http_proxy variable and rebuilds the default
 * proxy, so requests for outside hosts reach the listener and its Answer function picks each
 * status code. Both settings are process-wide, so finally restores them.
 */
using System;
using System.Linq;
using System.Net;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.Client.Common.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Points HTTP at the listener through the http_proxy setting, so the named outside hosts
        /// are never reached; the listener answers for them.
        /// </summary>
        private static void ThroughProxy(TestListener proxy, Action test)
        {
            var original = WebRequest.DefaultWebProxy;
            Environment.SetEnvironmentVariable("http_proxy", proxy.Url);
            // The proxy is rebuilt after the variable is set so that it picks up the new value.
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            try
            {
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("http_proxy", null);
                WebRequest.DefaultWebProxy = original;
            }
        }

        [Fact]
        public void Ping_service_reports_each_uri()
        {
            using (var listener = new TestListener())
            {
                // Answer maps each request to a status and body: 404 for /missing and 200 for
                // everything else.
                listener.Answer = r => r.Url == "/missing" ? (404, "") : (200, "<html/>");

                // Results are keyed by URI string. The 404 and the unreachable port both report
                // false.
                var statuses = new PingService().CheckUriAvailability(new[] { listener.Url, listener.Url + "missing", "http://127.0.0.1:1/" })
                    .ToDictionary(s => s.Key, s => s.Value);

                Assert.True(statuses[listener.Url]);
                Assert.False(statuses[listener.Url + "missing"]);
                Assert.False(statuses["http://127.0.0.1:1/"]);
                // A string that is not a URI throws UriFormatException instead of reporting false.
                Assert.Throws<UriFormatException>(() => new PingService().CheckUriAvailability(new[] { "not a uri" }));
            }
        }

        [Theory]
        [InlineData(true, true, PingResult.Green)]
        [InlineData(true, false, PingResult.Amber)]
        [InlineData(false, false, PingResult.Red)]
        public void Online_status_is_green_amber_or_red(bool microsoftUp, bool googleUp, PingResult expected)
        {
            using (var proxy = new TestListener(true))
            {
                // Requests whose URL contains the tested text follow the first flag, and all
                // others follow the second. Both up gives Green, only the first gives Amber, and
                // neither gives Red.
                proxy.Answer = r => (r.Url.Contains("microsoft") ? microsoftUp : googleUp) ? (200, "<html/>") : (503, "");
                ThroughProxy(proxy, () =>
                {
                    var service = new OnlineStatusService();

                    // The status is read right after PingAsync returns, and by then exactly two
                    // requests have reached the proxy.
                    service.PingAsync();

                    Assert.Equal(expected, service.OnlineStatus);
                    Assert.Equal(2, proxy.Requests.Count);
                });
            }
        }

        [Fact]
        public void Network_context_needs_a_network_and_an_answering_site()
        {
            using (var proxy = new TestListener(true))
            {
                ThroughProxy(proxy, () =>
                {
                    // Every proxied request gets 503, so the check reports no connection.
                    proxy.Answer = r => (503, "");
                    Assert.False(new NetworkContext().CheckInternetConnection());
                });
            }
        }
    }
}
