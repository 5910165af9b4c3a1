namespace VALNEVIK.Common.Contract
{
    /// <summary>
    /// Returned error from Core REST API Implementation.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Gets or sets the Method/Property where the error occurred.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a summary of what the Error was.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets more information about the Error.
        /// </summary>
        public string AdditionalDetails { get; set; }

        /// <summary>
        /// Gets or sets a predefined error code.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
