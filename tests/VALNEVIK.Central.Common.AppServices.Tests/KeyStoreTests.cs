/*
 * Tests the key store wrapper, and the encryption built on it, against the native key store
 * library placed beside the tests, with the expected rows read from KeyDataStore.rows. KeyService
 * loads the 64- or 32-bit library to match the process. DataManagementService builds its key by
 * picking characters at its seed positions from joined rows and uses another row as salt.
 * LookupConnectionManager decrypts Lookup.bin with that service to replace the credentials taken
 * from Lookup.xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using VALNEVIK.Central.Common.AppServices;
using VALNEVIK.Central.Common.AppServices.Security;
using Xunit;

namespace VALNEVIK.Central.Common.AppServices.Tests
{
    public class KeyStoreTests
    {
        /// <summary>
        /// Line i of this file holds the text the key store returns for index i.
        /// </summary>
        private static readonly string[] Rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KeyDataStore.rows"));

        [Fact]
        public void Key_service_reads_adds_and_deletes_key_store_rows()
        {
            // IntPtr.Size is 8 in a 64-bit process, which picks the matching native library.
            using (var keys = new KeyService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, IntPtr.Size == 8 ? "KeyDataStore64.dll" : "KeyDataStore.dll")))
            {
                Assert.Equal(Rows[0], keys.GetData(0));
                // A row added at index 9 can be read until it is deleted, and after that GetData
                // returns an empty string.
                Assert.True(keys.AddData("extra-row", 9));
                Assert.Equal("extra-row", keys.GetData(9));
                Assert.True(keys.DeleteData(9));
                Assert.Equal(string.Empty, keys.GetData(9));
            }

            // A path with no library fails only when GetData is called, and the exception message
            // mentions GetData.
            Assert.Contains("GetData is not founded", Assert.Throws<Exception>(() => new KeyService("/no/such/KeyDataStore.dll").GetData(0)).Message);
        }

        [Fact]
        public void Data_management_encrypts_with_the_key_and_salt_from_the_key_store()
        {
            var service = new DataManagementService();
            // The key text joins rows 1, 0, 4 and 3 in that order. Each seed indexes into this
            // joined text, so seed 0 picks its first character.
            var cipher = Rows[1] + Rows[0] + Rows[4] + Rows[3];
            var key = new string(service.Seeds.Select(seed => cipher[seed]).ToArray());

            var encrypted = service.EncryptData("lookup secret");

            // Row 2 is the salt, taken as UTF-16 bytes.
            Assert.Equal(AESEncryptionHelper.Encrypt("lookup secret", key, Encoding.Unicode.GetBytes(Rows[2])), encrypted);
            Assert.Equal("lookup secret", service.DecryptData(encrypted));
            // Empty cipher text decrypts to an empty string.
            Assert.Equal(string.Empty, service.DecryptData(""));
        }

        [Fact]
        public void Lookup_bin_credentials_replace_those_in_lookup_xml()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(folder, "Lookup.xml"),
                "<Params><ConnectionString Key='PRACTICE1' String_Value='Data Source=127.0.0.1;Initial Catalog=Practice1;User ID=old;Password=old' /></Params>");
            // Lookup.bin holds the encrypted database list. Its login for PRACTICE1 replaces the
            // user and password, while the server and database still come from the XML.
            File.WriteAllText(Path.Combine(folder, "Lookup.bin"), new DataManagementService().EncryptData(
                "<Databases><Database><ConnectionKey>PRACTICE1</ConnectionKey><SqlServerLogin><UserId>syncuser</UserId><Password>s3cret</Password></SqlServerLogin><UseWindowsAuthentication>false</UseWindowsAuthentication></Database></Databases>"));

            var connection = new LookupConnectionManager(Path.Combine(folder, "Lookup.xml")).ReadLookupConnectionInfo("PRACTICE1");

            Assert.Equal("Server=127.0.0.1;Database=Practice1;User ID=syncuser;PWD=s3cret", connection.ConnectionString);
        }
    }
}
