/*
 * Exception for failed OAuth calls that keeps the HTTP status when one was received.
 */
using System;
using System.Net;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthException : Exception
    {
        public OAuthException(string message, Exception inner, HttpStatusCode? httpStatusCode)
            : base(message, inner)
        {
            StatusCode = httpStatusCode;
        }
        
        public HttpStatusCode? StatusCode { get; private set; }

        /// <summary>
        /// A missing status means no HTTP response came back, which is treated as a connectivity
        /// problem.
        /// </summary>
        public bool IsConnectivityIssue => !StatusCode.HasValue;
    }
}
