/*
 * Declares RestSharp helpers: adding request headers for a tenant, executing a request, and
 * DoRestRequest overloads that return either the raw IRestResponse or a T.
 */
using System;
using System.Net;
using RestSharp;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    public interface IStatusRestClientHelper
    {
        void AddRequestHeaders(IRestRequest request, Guid tenantId);
        /// <summary>
        /// isValidHttpStatusCode defaults to null, so callers may omit it. The sleepUnit overloads
        /// take one extra integer.
        /// </summary>
        IRestResponse DoRestRequest(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null);
        IRestResponse DoRestRequest(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null);

        /// <summary>
        /// The new() constraint means T must have a public parameterless constructor.
        /// </summary>
        T DoRestRequest<T>(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null)
            where T : new();

        T DoRestRequest<T>(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null)
            where T : new();
        IRestResponse ExecuteRequest(IRestClient restClient, IRestRequest request);
    }
}
