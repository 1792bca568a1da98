/*
 * Defines exceptions for failed OAuth calls that carry the HTTP status when one was received.
 */
using System;
using System.Net;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthException : Exception
  {
    public OAuthException(string message, Exception innerException, HttpStatusCode? statusCode) : base(message, innerException)
    {
      StatusCode = statusCode;
    }

    public HttpStatusCode? StatusCode { get; private set; }
    /// <summary>
    /// True when there is no status code, meaning no HTTP response came back at all.
    /// </summary>
    public bool IsConnectivityIssue => !StatusCode.HasValue;
  }

  public class InvalidCredentialsException : OAuthException
  {
    public InvalidCredentialsException(string message, Exception exception, HttpStatusCode statusCode) : base(message, exception, statusCode) { }
  }
}
