/*
 * Names used when reading encrypted practice settings: a salt and the XML node names for the
 * refresh token and client code.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Constants
{
    public static class Tokens
    {
        public const string PracticeSettingsSalt = "PracticeToken";
        public const string PracticeSettingsRefreshTokenCryptNode = "Token";
        public const string PracticeSettingsClientCodeCryptNode = "ClientCode";
    }
}
