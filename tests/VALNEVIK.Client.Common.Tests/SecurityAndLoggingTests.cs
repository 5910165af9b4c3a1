/*
 * Tests the client's DataManagementService and ClientLogger. The service builds its cipher key
 * from the native key store in the folder it is given, encrypts with the salt passed in, and
 * returns empty text when no key store is found. Its Seeds list is shared by all instances, so the
 * test that swaps in the central seeds restores the client's own in finally.
 */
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
using VALNEVIK.Central.Common.AppServices.Security;
using VALNEVIK.Common.Helpers;
using Xunit;
using CentralDataManagementService = VALNEVIK.Central.Common.AppServices.Security.DataManagementService;
using DataManagementService = VALNEVIK.Client.Common.Security.DataManagementService;

namespace VALNEVIK.Client.Common.Tests
{
    public class SecurityAndLoggingTests
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("practice-salt");

        [Fact]
        public void Data_management_encrypts_with_the_key_the_central_key_services_take()
        {
            string centralKey;
            using (var keys = new KeyService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, IntPtr.Size == 8 ? "KeyDataStore64.dll" : "KeyDataStore.dll")))
            {
                // The expected key comes from the central CipherKeyService, applied to the first
                // five key store rows with whitespace trimmed.
                centralKey = new CipherKeyService().ExtractCipherKey(Enumerable.Range(0, 5).Select(i => keys.GetData(i).Trim()).ToList());
            }

            var service = new DataManagementService(Salt);
            var cipher = service.EncryptData("refresh-token-1");

            // An instance given the test binaries' folder decrypts text encrypted by the instance
            // created with only a salt.
            Assert.Equal("refresh-token-1", new DataManagementService(Salt, AppDomain.CurrentDomain.BaseDirectory).DecryptData(cipher));
            // Empty input gives empty output.
            Assert.Equal(string.Empty, service.EncryptData(""));

            // The client's seeds are one shared list: give it the central seeds for this check.
            var clientSeeds = service.Seeds.ToList();
            service.Seeds.Clear();
            service.Seeds.AddRange(new CentralDataManagementService().Seeds);
            try
            {
                // With the central seeds in place, a new client instance gives the same cipher as
                // EncryptionHelper with the central key, which shows that both sides derive the
                // same key.
                Assert.Equal(EncryptionHelper.Encrypt("refresh-token-1", centralKey, Salt), new DataManagementService(Salt).EncryptData("refresh-token-1"));
            }
            finally
            {
                service.Seeds.Clear();
                service.Seeds.AddRange(clientSeeds);
            }
        }

        [Fact]
        public void Without_a_key_store_data_management_gives_empty_text()
        {
            // The temp folder holds no key store, so both calls give an empty string instead of
            // throwing.
            var service = new DataManagementService(Salt, Path.GetTempPath());

            Assert.Equal(string.Empty, service.EncryptData("secret"));
            Assert.Equal(string.Empty, service.DecryptData("c2VjcmV0"));
        }

        /// <summary>
        /// Supplies a user name and an access token so the logger's output can be checked for both.
        /// </summary>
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
            // All levels go to memory, and each line holds the message, the Username property and
            // the AccessToken property.
            config.AddRuleForAllLevels(memory);
            LogManager.Configuration = config;

            new ClientLogger(new TestContext()).Warn("careful");

            // The user name is logged, but the AccessToken property is empty.
            Assert.Equal("careful|bob|", memory.Logs.Single());
        }
    }
}
