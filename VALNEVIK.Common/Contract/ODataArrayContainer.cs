namespace VALNEVIK.Common.Contract
{
    using System.Collections.Generic;

    /// <summary>
    /// Array container for the supported OData response
    /// </summary>
    /// <typeparam name="T">Type of array</typeparam>
    public class ODataArrayContainer<T>
    {
        /// <summary>
        /// Gets or sets the result
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public IEnumerable<T> Value { get; set; }
    }
}
