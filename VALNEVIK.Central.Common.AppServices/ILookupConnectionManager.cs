/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace VALNEVIK.Central.Common.AppServices
{
    public interface ILookupConnectionManager
    {
    }
}
