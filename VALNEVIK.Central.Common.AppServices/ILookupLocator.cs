namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Finds the path of a lookup file or library; empty when there is none.
    /// </summary>
    internal interface ILookupLocator
    {
        string GetPath();
    }
}
