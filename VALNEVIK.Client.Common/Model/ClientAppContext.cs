/*
 * Client app context that adds an access token excluded from data-contract serialization.
 */
using VALNEVIK.Common.Model;
using System.Runtime.Serialization;

namespace VALNEVIK.Client.Common.Model
{
    public abstract class ClientAppContext : BaseAppContext
    {
        [IgnoreDataMember]
        public virtual string AccessToken { get; set; }
    }
}
