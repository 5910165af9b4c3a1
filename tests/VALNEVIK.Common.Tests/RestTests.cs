/*
 * Covers the REST plumbing: two authenticators that write credentials into request headers, a
 * response handler that turns failed responses into exceptions, and a helper that wraps a plain
 * RestHelper in Polly policies. Authenticators and the handler are checked on hand-built requests
 * and responses. The retry test runs against a local listener whose answer depends on the HTTP
 * method and a call count.
 */
using System;
using System.Linq;
using System.Net;
using FluentValidation;
using Polly;
using RestSharp;
using RestSharp.Authenticators;
using VALNEVIK.Common.Helpers;
using VALNEVIK.Common.Security;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    public class RestTests
    {
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Returns the value of the one header parameter with this name. Single throws when the
        /// header is missing or was added twice, which the tests rely on.
        /// </summary>
        private static string Header(IRestRequest request, string name) =>
            (string)request.Parameters.Single(p => p.Name == name && p.Type == ParameterType.HttpHeader).Value;

        [Fact]
        public void AccountRight_authenticator_adds_the_credentials_header_once()
        {
            // The password holds a non-ASCII character, so the expected header pins the encoding:
            // Base64 of the user:password bytes in ISO-8859-1.
            IAuthenticator authenticator = new AccountRightNetworkFileAuthenticator("user", "pässword");
            var request = new RestRequest();

            authenticator.Authenticate(new RestClient(), request);
            // A second Authenticate call must not add another header; the request ends with
            // exactly one parameter.
            authenticator.Authenticate(new RestClient(), request);

            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes("user:pässword")), Header(request, "x-myobapi-cftoken"));
            Assert.Single(request.Parameters);
        }

        [Fact]
        public void PracticeLedger_authenticator_adds_bearer_and_practice_or_content_headers()
        {
            IAuthenticator practice = new PracticeLedgerCloudFileAuthenticator("token", "practice-1", "dev");
            // With the extra true argument, the authenticator adds Content-Type and leaves out the
            // dev-key header, and it keeps an Accept header the caller already set.
            IAuthenticator newUri = new PracticeLedgerCloudFileAuthenticator("token", "practice-1", "dev", true);
            var first = new RestRequest();
            var second = new RestRequest();
            second.AddHeader("Accept", "text/plain");

            practice.Authenticate(new RestClient(), first);
            newUri.Authenticate(new RestClient(), second);

            Assert.Equal("Bearer token", Header(first, "Authorization"));
            Assert.Equal("practice-1", Header(first, "X-VALNEVIK-CASHBOOK-CLIENT-ID"));
            Assert.Equal("dev", Header(first, "x-myobapi-key"));
            Assert.Equal("Bearer token", Header(second, "Authorization"));
            Assert.Equal("application/json", Header(second, "Content-Type"));
            Assert.Equal("text/plain", Header(second, "Accept"));
            Assert.DoesNotContain(second.Parameters, p => p.Name == "x-myobapi-key");
        }

        /// <summary>
        /// The description and error message are fixed and distinct, so each assertion can tell
        /// which one the handler used for the exception message.
        /// </summary>
        private static RestResponse Response(HttpStatusCode code, string content, ResponseStatus status = ResponseStatus.Completed) =>
            new RestResponse { StatusCode = code, Content = content, ResponseStatus = status, StatusDescription = "described", ErrorMessage = "transport" };

        [Fact]
        public void Response_handler_maps_failures_to_exceptions()
        {
            var handler = new ResponseHandler();

            // A 400 with an Errors array of objects becomes a ValidationException, with one
            // failure per Message.
            var validation = Assert.Throws<ValidationException>(() => handler.Handle(Response(HttpStatusCode.BadRequest, "{\"Errors\":[{\"Message\":\"Name is required\"}]}")));
            Assert.Equal("Name is required", validation.Errors.Single().ErrorMessage);
            // A 400 whose body is a plain string array also becomes a ValidationException, with
            // one failure per string, in order.
            var rules = Assert.Throws<ValidationException>(() => handler.Handle(Response(HttpStatusCode.BadRequest, "[\"rule one\",\"rule two\"]")));
            Assert.Equal(new[] { "rule one", "rule two" }, rules.Errors.Select(e => e.ErrorMessage));
            var notFound = Assert.Throws<Exception>(() => handler.Handle(Response(HttpStatusCode.NotFound, "{\"Errors\":[{\"Message\":\"No such file\"}]}")));
            Assert.Equal("No such file", notFound.Message);
            // The handler stores the status code in the exception's Data under the key
            // ResponseStatus.Completed.
            Assert.Equal(HttpStatusCode.NotFound, notFound.Data[ResponseStatus.Completed]);
            // A 404 body of another shape falls back to the status description for the message,
            // still with the status code in Data.
            var otherShape = Assert.Throws<Exception>(() => handler.Handle(Response(HttpStatusCode.NotFound, "{\"error\":\"unknown_tenant\"}")));
            Assert.Equal("described", otherShape.Message);
            Assert.Equal(HttpStatusCode.NotFound, otherShape.Data[ResponseStatus.Completed]);
            Assert.Equal("described", Assert.Throws<Exception>(() => handler.Handle(Response(HttpStatusCode.InternalServerError, "oops"))).Message);
            // Status 0 with TimedOut maps to TimeoutException. With Error, the transport error
            // message becomes the exception message.
            Assert.Throws<TimeoutException>(() => handler.Handle(Response(0, null, ResponseStatus.TimedOut)));
            // A 501 raises NotImplementedException even with an empty body.
            Assert.Throws<NotImplementedException>(() => handler.Handle(Response(HttpStatusCode.NotImplemented, "")));
            Assert.Equal("transport", Assert.Throws<Exception>(() => handler.Handle(Response(0, null, ResponseStatus.Error))).Message);
            // Neither 200 nor 403 throws.
            handler.Handle(Response(HttpStatusCode.OK, "{}"));
            handler.Handle(Response(HttpStatusCode.Forbidden, "{}"));
        }

        [Fact]
        public void RetriableRestHelper_retries_idempotent_calls_under_its_policy()
        {
            using (var listener = new TestListener())
            {
                var calls = 0;
                // A POST always gets 503 and, because of the short-circuit, never advances calls.
                // Other requests get 503 on calls 1 and 2 and 200 from call 3.
                listener.Answer = r => r.Method == "POST" || ++calls < 3 ? (503, "unavailable") : (200, "{\"Count\":7}");
                // Retry(3) allows three retries after the first attempt, four tries in all.
                var retry = Policy.Handle<Exception>().Retry(3);
                var helper = new RetriableRestHelper(new RestHelper(null, null), retry, Policy.NoOp());

                // The GET succeeds on its third try, after two 503 answers.
                Assert.Equal(7, helper.GetRequest<Item>(listener.Url).Count);
                Assert.Equal(3, calls);
                Assert.Throws<Exception>(() => helper.PostRequest<Item, Item>(new Item(), listener.Url));
                // Only one POST reached the listener, so the failing POST was not retried.
                Assert.Single(listener.Requests, r => r.Method == "POST");
            }
        }
    }
}
