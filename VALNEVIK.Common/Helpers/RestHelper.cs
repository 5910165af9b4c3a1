/*
 * Each call builds a fresh RestClient and RestRequest, copies every message header onto it, adds
 * any query values, attaches the input and executes synchronously. The response then goes to the
 * handler, which throws on failure before anything is read. Read turns the raw body into a
 * GenericResponse, and the overloads that return TReturn hand back only its Value. The void Post
 * and Put overloads go through SendReporting, so a caller can take failures as a callback instead
 * of an exception. Headers and authenticator are fixed at construction and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Common.ExtensionMethods;
using VALNEVIK.Common.Interfaces;
using VALNEVIK.Common.Model;
using VALNEVIK.Common.Serialization;
using RestSharp;
using RestSharp.Authenticators;

namespace VALNEVIK.Common.Helpers
{
    /// <summary>
    /// Sends JSON requests with RestSharp, adding the message headers and the authenticator to each;
    /// a failed response throws through ResponseHandler. A GET sends its input as query values, the
    /// other verbs as a JSON body.
    /// </summary>
    public class RestHelper : IRestHelper
    {
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// Created here rather than injected, so every instance judges responses the same way.
        /// </summary>
        private readonly IResponseHandler _responseHandler = new ResponseHandler();

        public RestHelper(IEnumerable<KeyValuePair<string, string>> messageHeaders, IAuthenticator authenticator)
        {
            // Null becomes an empty sequence, so Send can loop over the headers without a check.
            MessageHeaders = messageHeaders ?? Enumerable.Empty<KeyValuePair<string, string>>();
            _authenticator = authenticator;
        }

        public IEnumerable<KeyValuePair<string, string>> MessageHeaders { get; private set; }

        public void DeleteRequest(string url)
        {
            Send(url, Method.DELETE, null, null);
        }

        public TReturn GetRequest<TReturn>(string url, object input = null) where TReturn : new()
        {
            // The new() constraint does not create a value: an empty body still yields
            // default(TReturn), which is null for a class.
            return Read<TReturn>(Send(url, Method.GET, input, null)).Value;
        }

        public GenericResponse<TReturn> GetRequest<TReturn>(string actionUrl, Dictionary<string, string> queryParam, object input = null)
        {
            return Read<TReturn>(Send(actionUrl, Method.GET, input, queryParam));
        }

        /// <summary>
        /// Throws when the URL doesn't answer or answers with a failure.
        /// </summary>
        public void Ping(string url)
        {
            Send(url, Method.GET, null, null);
        }

        public TReturn PostRequest<TReturn, TInput>(TInput input, string url) where TReturn : new()
        {
            return Read<TReturn>(Send(url, Method.POST, input, null)).Value;
        }

        public GenericResponse<TReturn> PostRequest<TReturn, TInput>(string actionUrl, TInput input)
        {
            return Read<TReturn>(Send(actionUrl, Method.POST, input, null));
        }

        public void PostRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null)
        {
            SendReporting(url, Method.POST, input, faultBlock);
        }

        public TReturn PutRequest<TReturn, TInput>(TInput input, string url) where TReturn : new()
        {
            return Read<TReturn>(Send(url, Method.PUT, input, null)).Value;
        }

        public void PutRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null)
        {
            SendReporting(url, Method.PUT, input, faultBlock);
        }

        /// <summary>
        /// A failure goes to the faultBlock when there is one, else it is thrown.
        /// </summary>
        private void SendReporting(string url, Method method, object input, Action<Exception> faultBlock)
        {
            try
            {
                Send(url, method, input, null);
            }
            catch (Exception ex) when (faultBlock != null)
            {
                faultBlock(ex);
            }
        }

        private IRestResponse Send(string url, Method method, object input, Dictionary<string, string> queryParam)
        {
            var client = new RestClient(url) { Authenticator = _authenticator };
            // Set before AddJsonBody runs, so the body is written with JsonNetSerializer.
            var request = new RestRequest(method) { JsonSerializer = new JsonNetSerializer() };
            foreach (var header in MessageHeaders)
            {
                request.AddHeader(header.Key, header.Value);
            }

            // Null query values mean none; an empty dictionary is looped instead.
            foreach (var query in queryParam ?? new Dictionary<string, string>())
            {
                request.AddQueryParameter(query.Key, query.Value);
            }

            if (input != null)
            {
                if (method == Method.GET)
                {
                    // On GET, RestSharp adds the object's public properties as parameters, which
                    // end up in the query string; for example, new { id = 5 } gives id=5.
                    request.AddObject(input);
                }
                else
                {
                    request.AddJsonBody(input);
                }
            }

            // RestSharp records transport errors on the response instead of throwing, so failures
            // surface only through the handler call that follows.
            var response = client.Execute(request);
            _responseHandler.Handle(response);
            return response;
        }

        private static GenericResponse<TReturn> Read<TReturn>(IRestResponse response)
        {
            // A null or empty body, as in a 204 reply, gives default(TReturn) without
            // deserialising; the status code and raw content are copied either way.
            return new GenericResponse<TReturn>
            {
                Value = string.IsNullOrEmpty(response.Content) ? default(TReturn) : response.Content.DeserializeFromJson<TReturn>(),
                Content = response.Content,
                StatusCode = response.StatusCode,
                StatusDescription = response.StatusDescription
            };
        }
    }
}
