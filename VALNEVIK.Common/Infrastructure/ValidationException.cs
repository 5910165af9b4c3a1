/*
 * Exception that carries the list of broken validation rules, with binary serialization support so
 * that list is saved and restored along with the base exception data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace VALNEVIK.Common.Infrastructure
{
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class ValidationException : Exception
    {
        /// <summary>
        /// Neither public constructor sets this, so it stays null unless the thrower assigns it.
        /// </summary>
        public IList<string> BrokenRules { get; set; }

        public ValidationException() : base() { }
        public ValidationException(string message) : base(message) { }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Must use the same key that GetObjectData writes, or the rules cannot be read back.
            BrokenRules = (IList<string>)info.GetValue("BrokenRules", typeof(IList<string>));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            info.AddValue("BrokenRules", BrokenRules, typeof(IList<string>));
        }
    }
}
