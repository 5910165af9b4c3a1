/*
 * RestSharp authenticator that puts a Base64 username:password token into a custom request header,
 * at most once per request.
 */
using System;
using System.Text;
using VALNEVIK.Common.ExtensionMethods;
using RestSharp;
using RestSharp.Authenticators;

namespace VALNEVIK.Common.Security
{
    public class AccountRightNetworkFileAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Both credentials are fixed by the constructor and read each time a request is
        /// authenticated.
        /// </summary>
        public string Username { get; private set; }

        public string Password { get; private set; }
        private const string CredentialsHeader = "x-myobapi-cftoken";

        public AccountRightNetworkFileAuthenticator(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public void Authenticate(IRestClient client, IRestRequest request)
        {
            AddCredentialsHeader(request);
        }

        private void AddCredentialsHeader(IRestRequest request)
        {
            // Check that Authorization header has not been added by another request.
            if (request.Contains(CredentialsHeader))
            {
                return;
            }

            // For username a and password b the token is a:b, whose ISO-8859-1 bytes encode to
            // YTpi.
            string credentialToken = Username + ":" + Password;
            // Characters outside ISO-8859-1 are replaced by the encoder's fallback before Base64
            // encoding.
            Encoding iso = Encoding.GetEncoding("ISO-8859-1");
            string credentialValue = Convert.ToBase64String(iso.GetBytes(credentialToken));

            request.AddParameter(CredentialsHeader, credentialValue, ParameterType.HttpHeader);
        }
    }
}
