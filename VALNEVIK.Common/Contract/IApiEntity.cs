namespace VALNEVIK.Common.Contract
{
    /// <summary>
    /// This isn't an OLD API Entity, it might work with OLD API Entity for logic but it should NOT inherit from OLD API Entity
    /// </summary>
    public interface IApiEntity
    {
        /// <summary>
        /// The only member, so any type with a settable string Uri can implement this interface.
        /// </summary>
        string Uri { get; set; }
    }
}
