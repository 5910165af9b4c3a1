namespace VALNEVIK.Common.Contract
{
    /// <inheritdoc />
    /// <typeparam name="T">Type of Id</typeparam>
    public abstract class BaseApiEntity<T> : IApiEntity
    {
        #region IApiEntity Members

        /// <summary>
        /// Gets or sets the Id of the entity.
        /// </summary>
        public abstract T Id { get; set; }

        /// <summary>
        /// Gets or sets the Uri of the entity.
        /// </summary>
        public string Uri { get; set; }

        #endregion
    }
}
