using System.Data.Common;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Lookup Connection, combining the lookup.xml connection info with the lookup.bin credential.
    /// </summary>
    public class LookupConnection
    {
        /// <summary>
        /// Connection string built from the server, database and credential
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // With Windows authentication the user id and password are left out, even when
                // set.
                if (UseWindowsAuthentication)
                {
                    return new DbConnectionStringBuilder { { "Server", Server }, { "Database", Database }, { "TRUSTED_CONNECTION", "TRUE" } }.ConnectionString;
                }
                // This is built from the separate properties, not ConnectionStringRaw, so
                // credentials merged in from lookup.bin take effect. Example: server .\SQLEXPRESS,
                // database DemoDb, user sa, password x give
                // "Server=.\SQLEXPRESS;Database=DemoDb;User ID=sa;PWD=x". A value holding a
                // semicolon, an equals sign or a quote is quoted.
                return new DbConnectionStringBuilder { { "Server", Server }, { "Database", Database }, { "User ID", UserId }, { "PWD", Password } }.ConnectionString;
            }
        }

        /// <summary>
        /// Connection string as stored in lookup.xml
        /// </summary>
        public string ConnectionStringRaw { get; set; }

        /// <summary>
        /// Connection Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Server
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Database
        /// </summary>
        public string Database { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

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
