/*
 * Serializable data contract carrying only the list of broken validation rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALNEVIK.Common.Infrastructure
{
    [DataContract]
    public class ValidationFault
    {
        [DataMember]
        public IList<string> BrokenRules { get; set; }
    }
}
