namespace VALNEVIK.Common.Enumerations
{
    using System;

    /// <summary>
    /// Adds Guid value to enumerations
    /// </summary>
    public class EnumMemberGuidAttribute : Attribute
    {
        readonly Guid _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumMemberGuidAttribute"/> class.
        /// </summary>
        /// <param name="value">The guid value.</param>
        public EnumMemberGuidAttribute(string value) => _value = Guid.Parse(value);

        /// <summary>
        /// Gets the value of the enumeration member.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public Guid Value => _value;
    }
}
