/*
 * Round-trips data through EncryptionHelper and Compression. Strings, byte arrays and files
 * encrypted with a password and a fixed salt must decrypt back, and the wrong password must fail.
 * Compressed bytes, and their Base64 form, must expand back to the input.
 */
using System.IO;
using System.Text;
using VALNEVIK.Common.Helpers;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// Every encrypt and decrypt call in these tests uses this same salt.
        /// </summary>
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("salt-of-test");

        [Fact]
        public void EncryptionHelper_round_trips_strings_bytes_and_files()
        {
            // Both argument orders of the string overload appear here: text, password, salt in
            // this call, and salt, text, password in the wrong-password test.
            var cipher = EncryptionHelper.Encrypt("secret text", "password", Salt);
            var inFile = Path.GetTempFileName();
            var encrypted = Path.GetTempFileName();
            var decrypted = Path.GetTempFileName();
            File.WriteAllText(inFile, "file body");

            EncryptionHelper.Encrypt(Salt, inFile, encrypted, "password");
            EncryptionHelper.Decrypt(Salt, encrypted, decrypted, "password");

            Assert.NotEqual("secret text", cipher);
            Assert.Equal("secret text", EncryptionHelper.Decrypt(Salt, cipher, "password"));
            Assert.Equal(new byte[] { 1, 2, 3 }, EncryptionHelper.Decrypt(Salt, EncryptionHelper.Encrypt(Salt, new byte[] { 1, 2, 3 }, "pw"), "pw"));
            Assert.NotEqual("file body", File.ReadAllText(encrypted));
            Assert.Equal("file body", File.ReadAllText(decrypted));
        }

        [Fact]
        public void Decrypting_with_another_password_fails()
        {
            var cipher = EncryptionHelper.Encrypt(Salt, "secret text", "password");

            // ThrowsAny passes for CryptographicException or any type derived from it.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => EncryptionHelper.Decrypt(Salt, cipher, "other"));
        }

        [Fact]
        public void Compression_round_trips_bytes_and_base64()
        {
            // A thousand repeated characters plus a short tail compress well, so the output must
            // be shorter than these 1003 bytes.
            var data = Encoding.UTF8.GetBytes(new string('a', 1000) + "end");

            var compressed = Compression.GetCompressedData(data);

            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, Compression.GetUncompressedData(compressed));
            Assert.Equal(data, Compression.GetUncompressedDataFromBase64(Compression.GetBase64CompressedData(data)));
        }
    }
}
