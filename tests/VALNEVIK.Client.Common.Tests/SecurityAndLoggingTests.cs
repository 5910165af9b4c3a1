using System;
using System.IO;
using System.Linq;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Targets;
using VALNEVIK.Client.Common.Logging;
using VALNEVIK.Client.Common.Model;
using VALNEVIK.Client.Common.Security;
using VALNEVIK.Common.Helpers;
using Xunit;

namespace VALNEVIK.Client.Common.Tests
{
    public class SecurityAndLoggingTests
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("practice-salt");

        /// <summary>
        /// The key the key store rows give for seeds 1 to 65: rows joined in the order 1, 0, 4, 3.
        /// </summary>
        private static string ExpectedKey()
        {
            var rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KeyDataStore.rows"));
            return (rows[1] + rows[0] + rows[4] + rows[3]).Substring(1, 65);
        }

        [Fact]
        public void Data_management_encrypts_with_the_key_store_key()
        {
            var service = new DataManagementService(Salt);

            var cipher = service.EncryptData("refresh-token-1");

            Assert.Equal(EncryptionHelper.Encrypt("refresh-token-1", ExpectedKey(), Salt), cipher);
            Assert.Equal("refresh-token-1", new DataManagementService(Salt, AppDomain.CurrentDomain.BaseDirectory).DecryptData(cipher));
            Assert.Equal(string.Empty, service.EncryptData(""));
            Assert.Equal(65, service.Seeds.Count);
        }

        [Fact]
        public void Without_a_key_store_data_management_gives_empty_text()
        {
            var service = new DataManagementService(Salt, Path.GetTempPath());

            Assert.Equal(string.Empty, service.EncryptData("secret"));
            Assert.Equal(string.Empty, service.DecryptData("c2VjcmV0"));
        }

        [Fact]
        public void Encryption_service_uses_the_client_default_salt()
        {
            var service = new EncryptionService();

            var cipher = service.Encrypt("clear", "password");

            Assert.Equal(EncryptionHelper.Encrypt(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, "clear", "password"), cipher);
            Assert.Equal("clear", service.Decrypt(cipher, "password"));
            Assert.Equal(new byte[] { 4, 2 }, service.Decrypt(service.Encrypt(new byte[] { 4, 2 }, "pw"), "pw"));
        }

        private class TestContext : ClientAppContext
        {
            public TestContext()
            {
                UsernameFunc = () => "bob";
                AccessToken = "secret-token";
            }
        }

        [Fact]
        public void Client_logger_logs_the_context_without_the_access_token()
        {
            var memory = new MemoryTarget { Layout = "${message}|${event-properties:Username}|${event-properties:AccessToken}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(memory);
            LogManager.Configuration = config;

            new ClientLogger(new TestContext()).Warn("careful");

            Assert.Equal("careful|bob|", memory.Logs.Single());
        }
    }
}
