// ReSharper disable RedundantNameQualifier

namespace VALNEVIK.Common.Contract
{
    /// <summary>
    /// Returned when an operation fails to complete successfully.
    /// </summary>
    public class ErrorResult
    {
        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        public Error[] Errors { get; set; }

        /// <summary>
        /// Gets or sets further information about the error.  Usually what happened were required and what the returned data type was.
        /// </summary>
        public string Information { get; set; }
    }
}
