using System.Threading;

namespace VALNEVIK.Central.Common.AppServices
{
    public static class ResourceService
    {
        /// <summary>
        /// In AO mode resource strings with an ".AOMode" variant use it.
        /// </summary>
        public static bool IsAOMode { get; set; }

        /// <summary>
        /// The UI culture's language and country, for example "en-AU".
        /// </summary>
        public static string LanguageCountry => Thread.CurrentThread.CurrentUICulture.Name;
    }
}
