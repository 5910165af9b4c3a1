using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Exceptions
{
    /// <summary>
    /// A request stayed unauthorized after its access token was refreshed.
    /// </summary>
    public class UnauthorizedResponseException : Exception
    {
        public UnauthorizedResponseException(string message) : base(message)
        {
        }
    }
}
