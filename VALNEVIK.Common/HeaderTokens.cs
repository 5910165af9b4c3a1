/*
 * Holds the header names the services share as const strings, all lowercase with one shared
 * prefix; const values are compiled into each caller, so changing one needs those callers rebuilt.
 */
namespace VALNEVIK.Common
{
    /// <summary>
    /// Header names shared by the services.
    /// </summary>
    public static class HeaderTokens
    {
        public const string UsernameKey = "x-myobapi-username";
        public const string AccessTokenKey = "x-myobapi-accesstoken";
        public const string AdminTokenKey = "x-myobapi-admintoken";
        public const string PracticeCodeKey = "x-myobapi-practicecode";
        public const string PracticeNameKey = "x-myobapi-practicename";
        public const string DatasetKey = "x-myobapi-dataset";
        /// <summary>
        /// The cloud file authenticator sends this header with its dev key, except in its new-URI
        /// mode or when the request already has it.
        /// </summary>
        public const string DevKey = "x-myobapi-key";
        public const string ProductId = "x-myobapi-productid";
        public const string IsServiceAccount = "x-myobapi-isserviceaccount";
        public const string IsPracticeAdministrator = "x-myobapi-ispracticeadministrator";
        public const string UidStsKey = "x-myobapi-uid";
    }
}
