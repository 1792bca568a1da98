/*
 * Library-independent copy of a token result: a token built from the access token and its type,
 * plus error details.
 */
using System;
using System.Net;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthTokenResponse
    {
        /// <summary>
        /// Error code that Error is compared against to flag rejected credentials.
        /// </summary>
        private static readonly string InvalidCredentialsError = "invalid_grant";

        internal OAuthTokenResponse(TokenResponse response)
        {
            // A token object is built even for an error response, so check IsError before using
            // Token's values.
            Token = new OAuthToken()
            {
                Value = response.AccessToken,
                Type = response.TokenType
            };
            
            Error = response.Error;
            IsError = response.IsError;
            Exception = response.Exception;
            StatusCode = response.HttpResponse?.StatusCode;
        }

        public OAuthTokenResponse()
        {
        }

        public OAuthToken Token { get; set; }

        public bool IsError { get; set; }

        public string Error { get; set; }

        public bool IsInvalidCredentialsError => IsError && Error == InvalidCredentialsError;

        public Exception Exception { get; set; }

        public HttpStatusCode? StatusCode { get; set; }
    }
}
