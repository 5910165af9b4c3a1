using System;

namespace VALNEVIK.Common.Security.OAuth
{
    /// <summary>
    /// Service wrapper for oauth operations including authentication, token retrieval, renew and revooking, also current user profile based on token that has retrieved
    /// </summary>
    public interface IOAuthService
    {
        /// <summary>
        /// Validate username and password against oauth service option 
        /// </summary>
        /// <param name="login">Registered username/email in oauth</param>
        /// <param name="password">Selected or given password for the account</param>
        /// <returns>True or False based on the response of service call</returns>
        bool IsValidCredential(string login, string password);


        /// <summary>
        /// Validate username and password against oauth service
        /// </summary>
        /// <param name="login">Registered username/email in oauth</param>
        /// <param name="password">Selected or given password for the account</param>
        /// <param name="faultBlock">exception block for any exception</param>
        /// <returns>True or False based on the response of service call</returns>
        bool ConfirmCredentials(string login, string password, Action<Exception> faultBlock = null);

        /// <summary>
        /// Authenticate a user to retrieve oauth token
        /// </summary>
        /// <param name="login">Registered username/email in oauth</param>
        /// <param name="password">Selected or given password for the account</param>
        /// <param name="faultBlock">exception block for any exception</param>
        /// <returns>Oauth token after authetication result <see cref="OAuthToken"/></returns>
        OAuthToken AuthenticateUser(string login, string password, Action<Exception> faultBlock = null);

        /// <summary>
        /// Renew oauth token
        /// </summary>
        /// <param name="refreshToken">Attained Oauth refresh token earlier</param>
        /// <param name="faultBlock">exception block for any exception</param>
        /// <returns>New Oauth token have been retrieved username/email in oauth <see cref="OAuthToken"/></returns>
        OAuthToken RefreshAccessToken(string refreshToken, Action<Exception> faultBlock = null);
        
        /// <summary>
        /// Retrieve authenticated user profile
        /// </summary>
        /// <param name="accessToken">Existing access token</param>
        /// <param name="expirationDateTime">Expected expiration date time for the access token</param>
        /// <returns>User Profile object <see cref="IUserProfile"/></returns>
        IUserProfile RequestUserProfile(string accessToken, DateTime expirationDateTime = default(DateTime));

        /// <summary>
        /// Revoke Oauth token by using oauth refresh token
        /// </summary>
        /// <param name="oauthtoken">Oauth token</param>
        /// <param name="faultBlock">exception block for any exception</param>
        /// <returns>True or False based on the response of revoke request <see cref="OAuthToken"/></returns>
        bool RevokeRefreshToken(OAuthToken oauthtoken, Action<Exception> faultBlock = null);

        /// <summary>
        /// Verify if the access token is still valid
        /// </summary>
        /// <param name="accessToken">Oauth access token</param>
        /// <param name="expirationDateTime">Expected expiration date time of the Oauth access token<see cref="OAuthToken"/></param>
        /// <param name="exceptionMessage">Exception message of any exception</param>
        /// <param name="faultBlock">exception block for any exception</param>
        /// <returns>True/False based on token validity <see cref="OAuthToken"/></returns>
        bool IsAccessTokenValid(string accessToken, DateTime expirationDateTime, out string exceptionMessage, Action<Exception> faultBlock = null);
    }
}
