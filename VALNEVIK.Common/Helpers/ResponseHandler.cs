/*
 * Turns a RestSharp response into either an exception or a normal return. Handle first looks up
 * the transport-level ResponseStatus in one table, where TimedOut, Error, Aborted and None each
 * map to an action that throws. For Completed, which has no entry, it looks up the HTTP status
 * code in a second table instead. The Error path also consults the status-code table before it
 * falls back to a generic exception. The throwing actions read the body as an ErrorResult or, for
 * 400, as a list of rule messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Monads;
using System.Net;
using FluentValidation;
using FluentValidation.Results;
using VALNEVIK.Common.Contract;
using VALNEVIK.Common.ExtensionMethods;
using RestSharp;

namespace VALNEVIK.Common.Helpers
{
    public class ResponseHandler : IResponseHandler
    {
        #region Actions

        /// <summary>
        /// Shared by ResponseStatus.TimedOut and by the 408 and 504 codes; the message comes from
        /// RestSharp's ErrorMessage, not from the body.
        /// </summary>
        private static readonly Action<IRestResponse> ThrowTimedOutExceptionAction =
            response => { throw new TimeoutException(response.ErrorMessage); };

        private static readonly Action<IRestResponse> ThrowValidationExceptionAction =
            response =>
            {
                string content = response.Content;

                // The structured ErrorResult shape is tried first: Item1 says whether it parsed
                // and Item2 holds the parsed value.
                System.Monads.Tuple<bool, ErrorResult> deserializationResult = content.IsJsonDeserializable<ErrorResult>();
                if (deserializationResult.Item1)
                {
                    Error[] errors = deserializationResult.Item2.Errors;

                    // Each error message becomes a failure with an empty property name.
                    throw new ValidationException(errors.Select(e => new ValidationFailure("", e.Message)));
                }

                // Otherwise the body is read as a JSON array of strings, e.g. ["Name required"]
                // gives one failure with that text.
                var rules = content.DeserializeFromJson<List<string>>();

                throw new ValidationException(rules.Select(rule => new ValidationFailure("", rule)));
            };

        private static readonly Action<IRestResponse> ThrowCustomExceptionAction = response =>
        {
            string content = response.Content;

            System.Monads.Tuple<bool, ErrorResult> deserializationResult = content.IsJsonDeserializable<ErrorResult>();

            if (deserializationResult.Item1)
            {
                // With guards the case of an empty error list, where FirstOrDefault yields null.
                string errorMessage = deserializationResult.Item2.Errors.FirstOrDefault().With(e => e.Message);
                var exception = new Exception(errorMessage);
                exception.Data.Clear();
                // Data holds one entry keyed by the transport status with the HTTP code as value,
                // e.g. Completed → NotFound, so a caller can recover the code from the exception.
                exception.Data.Add(response.ResponseStatus, response.StatusCode);
                throw exception;
            }

            // When the body is not an ErrorResult, the HTTP status description becomes the
            // message.
            var ex = new Exception(response.StatusDescription);
            ex.Data.Clear();
            ex.Data.Add(response.ResponseStatus, response.StatusCode);
            throw ex;
        };

        /// <summary>
        /// Every mapped action throws, so the generic throw is reached only for unmapped codes;
        /// e.g. Error with 403 Forbidden yields an Exception carrying ErrorMessage.
        /// </summary>
        private static readonly Action<IRestResponse> HandleResponseStatusErrorAction = response =>
        {
            // This will throw only if status code is defined
            StatusCodeMappings.With(response.StatusCode).Do(a => a(response));
            // This is callback only if no specific http status code was defined
            ThrowGenericExceptionAction(response);
        };

        private static readonly Action<IRestResponse> ThrowGenericExceptionAction =
            response => { throw new Exception(response.ErrorMessage); };

        #endregion

        #region Private properties

        /// <summary>
        /// Both tables must stay below every action they store: static initializers run in textual
        /// order, and a table placed earlier would capture null delegates.
        /// </summary>
        private static readonly Dictionary<ResponseStatus, Action<IRestResponse>> ResponseStatusMappings =
            new Dictionary<ResponseStatus, Action<IRestResponse>>
            {
                {ResponseStatus.TimedOut, ThrowTimedOutExceptionAction},
                {ResponseStatus.Error, HandleResponseStatusErrorAction},
                {ResponseStatus.Aborted, ThrowGenericExceptionAction},
                {ResponseStatus.None, ThrowGenericExceptionAction}
            };

        /// <summary>
        /// Any code not listed, including every 2xx code except 203, passes through Handle without
        /// an exception.
        /// </summary>
        private static readonly Dictionary<HttpStatusCode, Action<IRestResponse>> StatusCodeMappings =
            new Dictionary<HttpStatusCode, Action<IRestResponse>>
            {
                {HttpStatusCode.BadRequest, ThrowValidationExceptionAction},
                {HttpStatusCode.NotImplemented, (response) =>
                {
                    throw new NotImplementedException(response.ErrorMessage);
                }},
                { HttpStatusCode.RequestTimeout, ThrowTimedOutExceptionAction },
                { HttpStatusCode.GatewayTimeout, ThrowTimedOutExceptionAction },
                { HttpStatusCode.NotFound, ThrowCustomExceptionAction },
                { HttpStatusCode.BadGateway, ThrowCustomExceptionAction },
                { HttpStatusCode.Conflict, ThrowCustomExceptionAction },
                { HttpStatusCode.ExpectationFailed, ThrowCustomExceptionAction },
                { HttpStatusCode.Gone, ThrowCustomExceptionAction },
                { HttpStatusCode.HttpVersionNotSupported, ThrowCustomExceptionAction },
                { HttpStatusCode.InternalServerError, ThrowCustomExceptionAction },
                { HttpStatusCode.LengthRequired, ThrowCustomExceptionAction },
                { HttpStatusCode.MethodNotAllowed, ThrowCustomExceptionAction },
                { HttpStatusCode.NonAuthoritativeInformation, ThrowCustomExceptionAction },
                { HttpStatusCode.NotAcceptable, ThrowCustomExceptionAction },
                { HttpStatusCode.Unauthorized, ThrowCustomExceptionAction },
                { HttpStatusCode.ServiceUnavailable, ThrowCustomExceptionAction}
            };

        #endregion

        /// <summary>
        /// Returns normally only when no table entry matches, e.g. Completed with 200; every mapped
        /// action throws.
        /// </summary>
        public void Handle(IRestResponse response)
        {
            // Throw only if it has a response status defined
            ResponseStatusMappings.With(response.ResponseStatus).Do(a=>a(response));

            // This is callback only if no specific response status was defined
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // Throws only if it has a response code, we don't need to check for the result of the With method
                StatusCodeMappings.With(response.StatusCode).Do(a => a(response));
            }
        }
    }
}
