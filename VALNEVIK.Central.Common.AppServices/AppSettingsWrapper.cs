using System.Configuration;

namespace VALNEVIK.Central.Common.AppServices
{
    public static class AppSettingsWrapper
    {
        /// <summary>
        /// The appSettings value of the key, or defaultValue when it is not set.
        /// </summary>
        public static string Get(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
    }
}
