/*
 * Single check that reports whether an internet connection is available.
 */
namespace VALNEVIK.Common.Interfaces
{
    public interface INetworkContext
    {
        bool CheckInternetConnection();
    }
}
