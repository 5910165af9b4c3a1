/*
 * HTTP helper contract with get, post, put, delete and ping calls; each overload either returns a
 * typed result, wraps it in a generic response, or returns nothing.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.Common.Interfaces
{
    public interface IRestHelper
    {
        void DeleteRequest(string url);

        TReturn GetRequest<TReturn>(string url, object input = null) where TReturn : new();

        Model.GenericResponse<TReturn> GetRequest<TReturn>(string actionUrl, Dictionary<string, string> queryParam, object input = null);

        void Ping(string url);

        TReturn PostRequest<TReturn, TInput>(TInput input, string url) where TReturn : new();

        Model.GenericResponse<TReturn> PostRequest<TReturn, TInput>(string actionUrl, TInput input);

        /// <summary>
        /// Returns nothing and takes an optional callback that receives an Exception.
        /// </summary>
        void PostRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null);

        TReturn PutRequest<TReturn, TInput>(TInput input, string url) where TReturn : new();

        void PutRequest<TInput>(TInput input, string url, Action<Exception> faultBlock = null);
    }
}
