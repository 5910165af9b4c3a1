namespace VALNEVIK.Common.Infrastructure
{
    /// <summary>
    /// Marker for a model that an IValidator checks.
    /// </summary>
    public interface IValidatable
    {
    }
}
