/*
 * Declares paired encrypt and decrypt operations, five overloads each with matching parameters,
 * taking raw bytes with an explicit key and IV, text or bytes with a password and optional salt,
 * or two file paths.
 */
namespace VALNEVIK.Common.Security
{
	/// <summary>
	/// IEncryptionService
	/// </summary>
	public interface IEncryptionService
	{
		byte[] DefaultSalt { get; }
		byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv);
		string Encrypt(string clearText, string password, byte[] salt);
		string Encrypt(string clearText, string password);
		byte[] Encrypt(byte[] clearData, string password);
		void Encrypt(string fileIn, string fileOut, string password);
		byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv);
		string Decrypt(string cipherText, string password, byte[] salt);
		string Decrypt(string cipherText, string password);
		byte[] Decrypt(byte[] cipherData, string password);
		void Decrypt(string fileIn, string fileOut, string password);
	}
}
