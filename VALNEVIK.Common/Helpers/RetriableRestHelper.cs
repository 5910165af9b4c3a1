/*
 * Decorates another IRestHelper so that each call runs inside a Polly synchronous policy supplied
 * by the caller. Both GetRequest overloads, Ping and both PutRequest overloads go through the
 * idempotent policy. DeleteRequest and all three PostRequest overloads go through the
 * non-idempotent one, so each group can be given its own retry behaviour. The methods only forward
 * their arguments and return the inner result.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Common.Interfaces;
using VALNEVIK.Common.Model;
using Polly;

namespace VALNEVIK.Common.Helpers
{
    public class RetriableRestHelper : IRestHelper
    {
        private readonly IRestHelper _restHelper;
        private readonly ISyncPolicy _idempotentPolicy;
        private readonly ISyncPolicy _nonIdempotentPolicy;

        /// <summary>
        /// The caller owns both policies; when a policy executes its delegate again, the whole
        /// inner call is repeated, including any request already sent.
        /// </summary>
        public RetriableRestHelper(IRestHelper restHelper, ISyncPolicy idempotentPolicy, ISyncPolicy nonIdempotentPolicy)
        {
            _restHelper = restHelper;
            _idempotentPolicy = idempotentPolicy;
            _nonIdempotentPolicy = nonIdempotentPolicy;
        }

        public IEnumerable<KeyValuePair<string, string>> MessageHeaders { get; private set; }

        public void DeleteRequest(string url)
        {
            _nonIdempotentPolicy.Execute(() => _restHelper.DeleteRequest(url));
        }

        public TReturn GetRequest<TReturn>(string url, object input = null) where TReturn : new()
        {
            return _idempotentPolicy.Execute(() => _restHelper.GetRequest<TReturn>(url, input));
        }

        public GenericResponse<TReturn> GetRequest<TReturn>(string actionUrl, Dictionary<string, string> queryParam, object input = null)
        {
            return _idempotentPolicy.Execute(() => _restHelper.GetRequest<TReturn>(actionUrl, queryParam, input));
        }

        public void Ping(string url)
        {
            _idempotentPolicy.Execute(() => _restHelper.Ping(url));
        }

        public TReturn PostRequest<TReturn, TInput>(TInput input, string url) where TReturn : new()
        {
            return _nonIdempotentPolicy.Execute(() => _restHelper.PostRequest<TReturn, TInput>(input, url));
        }

        public GenericResponse<TReturn> PostRequest<TReturn, TInput>(string actionUrl, TInput input)
        {
            return _nonIdempotentPolicy.Execute(() => _restHelper.PostRequest<TReturn, TInput>(actionUrl, input));
        }

        /// <summary>
        /// faultBlock is handed unchanged to the wrapped helper; the policy reacts only to
        /// exceptions that escape that call.
        /// </summary>
        public void PostRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null)
        {
            _nonIdempotentPolicy.Execute(() => _restHelper.PostRequest(input, url, faultBlock));
        }

        public TReturn PutRequest<TReturn, TInput>(TInput input, string url) where TReturn : new()
        {
            // Any repeat by the policy resends the same input to the same URL.
            return _idempotentPolicy.Execute(() => _restHelper.PutRequest<TReturn,TInput>(input, url));
        }

        public void PutRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null)
        {
            _idempotentPolicy.Execute(() => _restHelper.PutRequest(input, url, faultBlock));
        }
    }
}
