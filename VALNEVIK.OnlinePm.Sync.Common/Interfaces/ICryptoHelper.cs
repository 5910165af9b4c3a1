/*
 * Turns one encrypted practice-settings value into its plain string form.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
	public interface ICryptoHelper
	{
		string DecryptPracticeSettingsValue(string cryptValue);
	}
}
