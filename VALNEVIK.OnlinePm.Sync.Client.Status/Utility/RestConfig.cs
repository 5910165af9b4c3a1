/*
 * Loads the REST retry limit from appSettings at construction and throws if the value is absent or
 * invalid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    [ExcludeFromCodeCoverage]
    public class RestConfig : IRestConfig
    {
        public RestConfig()
        {
            byte value;
            // Byte parsing accepts only 0 to 255, so 300, a negative number or a missing key
            // throws here.
            if (!Byte.TryParse(System.Configuration.ConfigurationManager.AppSettings["RestMaxRetryCount"], out value))
                throw new ApplicationException("Couldn't parse config value for key = RestMaxRetryCount");
            RestMaxRetryCount = value;
        }

        #region IRestConfig Members

        public byte RestMaxRetryCount { get; private set; }
        #endregion
    }
}
