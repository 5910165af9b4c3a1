/*
 * Tests reading database connections from Lookup.xml, and the AES string, byte and file
 * encryption. LookupConnectionManager turns each ConnectionString element's String_Value into a
 * connection string with its own keywords, skipping elements that have none. AESEncryptionService
 * uses its DefaultSalt, while AESEncryptionHelper takes a salt explicitly. Text encrypted one way
 * decrypts only with the same salt and password.
 */
using System.IO;
using System.Linq;
using VALNEVIK.Central.Common.AppServices;
using VALNEVIK.Central.Common.AppServices.Security;
using Xunit;

namespace VALNEVIK.Central.Common.AppServices.Tests
{
    public class LookupAndSecurityTests
    {
        [Fact]
        public void Lookup_connections_are_read_from_the_hinted_lookup_xml()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var lookupXml = Path.Combine(folder, "Lookup.xml");
            // The first entry has a port after the server and a quoted password containing a
            // semicolon. The third has no String_Value at all.
            File.WriteAllText(lookupXml, @"<Params>
  <ConnectionString Key='PRACTICE1' String_Value='Data Source=127.0.0.1,14330;Initial Catalog=Practice1;User ID=sa;Password=""p;w""'><Description>First</Description></ConnectionString>
  <ConnectionString Key='PRACTICE2' String_Value='Data Source=127.0.0.1;Initial Catalog=Practice2;Integrated Security=True' />
  <ConnectionString Key='BROKEN' />
</Params>");
            var manager = new LookupConnectionManager(lookupXml);

            var all = manager.ReadAllLookupConnectionInfo();
            // Spaces around the requested key are ignored.
            var second = manager.ReadLookupConnectionInfo(" PRACTICE2 ");

            // BROKEN is left out because it has no String_Value.
            Assert.Equal(new[] { "PRACTICE1", "PRACTICE2" }, all.Select(c => c.Key));
            Assert.Equal("First", all[0].Description);
            // Data Source becomes Server, Initial Catalog becomes Database, Password becomes PWD
            // with its quotes kept, and Integrated Security=True becomes TRUSTED_CONNECTION=TRUE.
            Assert.Equal("Server=127.0.0.1,14330;Database=Practice1;User ID=sa;PWD=\"p;w\"", all[0].ConnectionString);
            Assert.Equal("Server=127.0.0.1;Database=Practice2;TRUSTED_CONNECTION=TRUE", second.ConnectionString);
            // An unknown key gives null.
            Assert.Null(manager.ReadLookupConnectionInfo("MISSING"));
        }

        [Fact]
        public void Without_a_lookup_file_there_are_no_connections()
        {
            // A missing file gives an empty list rather than an exception, and LookupXmlPath
            // returns an empty string for a path that does not exist.
            var manager = new LookupConnectionManager(Path.Combine(Path.GetTempPath(), "no-such-folder", "Lookup.xml"));

            Assert.Empty(manager.ReadAllLookupConnectionInfo());
            Assert.Equal(string.Empty, EnvironmentHelper.LookupXmlPath("/no/such/Lookup.xml"));
        }

        [Fact]
        public void Aes_service_round_trips_strings_bytes_and_files()
        {
            var service = new AESEncryptionService();
            var input = Path.GetTempFileName();
            var encrypted = Path.GetTempFileName();
            var decrypted = Path.GetTempFileName();
            File.WriteAllText(input, "file text");

            var cipher = service.Encrypt("clear text", "password");
            // The three-argument overloads take input and output file paths, and the two-argument
            // ones work on strings and byte arrays.
            service.Encrypt(input, encrypted, "password");
            service.Decrypt(encrypted, decrypted, "password");

            Assert.NotEqual("clear text", cipher);
            Assert.Equal("clear text", service.Decrypt(cipher, "password"));
            // The helper decrypts the service's cipher text when given the service's DefaultSalt.
            Assert.Equal("clear text", AESEncryptionHelper.Decrypt(service.DefaultSalt, cipher, "password"));
            Assert.Equal(new byte[] { 9, 8, 7 }, service.Decrypt(service.Encrypt(new byte[] { 9, 8, 7 }, "pw"), "pw"));
            Assert.Equal("file text", File.ReadAllText(decrypted));
        }

        [Fact]
        public void Aes_text_encrypted_with_another_salt_or_password_does_not_decrypt()
        {
            var cipher = AESEncryptionHelper.Encrypt(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, "clear text", "password");

            // A wrong password and a different salt both throw a cryptographic exception rather
            // than returning wrong text.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => AESEncryptionHelper.Decrypt(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, cipher, "wrong"));
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => new AESEncryptionService().Decrypt(cipher, "password"));
        }
    }
}
