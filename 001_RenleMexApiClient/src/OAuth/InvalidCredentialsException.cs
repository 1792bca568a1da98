/*
 * OAuthException for a token request rejected as invalid credentials, always carrying a status
 * code.
 */
using System;
using System.Net;

namespace RenleMex.ApiClient.OAuth
{
    public class InvalidCredentialsException : OAuthException
    {
        public InvalidCredentialsException(string message, Exception inner, HttpStatusCode httpStatusCode) : base(message, inner, httpStatusCode)
        {
        }
    }
}
