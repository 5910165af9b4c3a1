namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Lookup Credential, as read from the Bin file.
    /// </summary>
    public class LookupCredential
    {
        /// <summary>
        /// Connection Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// User Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// UseWindowsAuthentication
        /// </summary>
        public bool UseWindowsAuthentication { get; set; }
    }
}
