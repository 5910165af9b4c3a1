/*
 * Contract for acting on a RestSharp response; nothing is returned.
 */
using RestSharp;

namespace VALNEVIK.Common.Helpers
{
    public interface IResponseHandler
    {
        void Handle(IRestResponse response);
    }
}
