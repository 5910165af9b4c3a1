namespace VALNEVIK.Common.Model
{
    /// <summary>
    /// Marker for the context whose public properties a logger adds to each log event.
    /// </summary>
    public interface IContext
    {
    }
}
