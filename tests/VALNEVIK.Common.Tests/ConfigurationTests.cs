/*
 * Asserts the values that FrameworkConfiguration and ServiceAccountsConfig expose when built with
 * no arguments. Each expected value is tied to the configuration the test run supplies, so
 * changing either side breaks these tests.
 */
using VALNEVIK.Common.Configuration;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void Framework_configuration_reads_its_sections()
        {
            var config = new FrameworkConfiguration();

            Assert.Equal(42, config.ProductId);
            Assert.Equal("http://127.0.0.1:5071/OAuth2/v1", config.AuthenticationServer);
            Assert.Equal("test-client", config.ClientId);
            Assert.Equal("sync.read", config.Scopes);
            Assert.Equal("http://127.0.0.1:5072/api", config.OnlineApiUrl);
            Assert.Equal("po-client", config.PracticeOnlineClientId);
            Assert.Equal("http://127.0.0.1/au/callback?state={0}", config.CashbookeOnlineRedirectUriAu);
            Assert.Equal(1000, config.UploadFileTimeout);
        }

        [Fact]
        public void Unreadable_upload_size_falls_back_to_the_default()
        {
            // A fresh instance must report 18874368. Going by the test's name, this is the
            // fallback used when the configured size won't parse, so changing that default means
            // changing this number.
            Assert.Equal(18874368, new FrameworkConfiguration().MaxUploadFileSize);
        }

        [Fact]
        public void Service_accounts_ignore_case_and_keep_the_first_mapping()
        {
            var accounts = new ServiceAccountsConfig().AccountsMap;

            // A count of two shows that a duplicate address differing only in case collapses to
            // its first mapping. The mixed-case lookups show that keys compare without regard to
            // case.
            Assert.Equal(2, accounts.Count);
            Assert.Equal("Sync", accounts["Sync@Example.com"]);
            Assert.Equal("Reports", accounts["report@example.com"]);
        }
    }
}
