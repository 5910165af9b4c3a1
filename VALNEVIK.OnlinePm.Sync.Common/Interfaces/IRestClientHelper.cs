/*
 * Wraps RestSharp request execution: AddOrUpdateRequestHeaders sets headers on a request, and the
 * DoRestRequest overloads run it, optionally with a sleepUnit and a predicate that decides which
 * HTTP status codes count as valid. The generic overloads deserialize the response into a T that
 * has a parameterless constructor, and ExecuteRequest takes a client and request directly.
 */
using System;
using System.Net;
using RestSharp;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IRestClientHelper
    {
        void AddOrUpdateRequestHeaders(IRestRequest request);
        IRestResponse DoRestRequest(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null);
        IRestResponse DoRestRequest(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null);
        T DoRestRequest<T>(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null) where T : new();
        T DoRestRequest<T>(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null) where T : new();
        IRestResponse ExecuteRequest(IRestClient restClient, IRestRequest request);
    }
}
