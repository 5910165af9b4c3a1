namespace VALNEVIK.Common.Contract
{
    /// <summary>
    /// The post result.
    /// </summary>
    /// <typeparam name="T"> Type of the class to be posted</typeparam>
    public class PostResult<T>
    {
        /// <summary>
        /// Gets or sets the returned entity.
        /// </summary>
        public T ReturnValue { get; set; }
    }
}
