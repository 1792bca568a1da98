/*
 * Converts an IdentityModel token result into a settable model and flags the invalid_grant error
 * code separately.
 */
using IdentityModel.Client;
using System;
using System.Net;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthTokenResponse
  {
    private static readonly string InvalidCredentialsError = "invalid_grant";

    internal OAuthTokenResponse(TokenResponse tokenResponse)
    {
      // A token object is built even on failure and holds whatever access token and type the
      // result reports.
      Token = new OAuthToken { Value = tokenResponse.AccessToken, Type = tokenResponse.TokenType };
      Error = tokenResponse.Error;
      IsError = tokenResponse.IsError;
      Exception = tokenResponse.Exception;
      StatusCode = tokenResponse.HttpResponse?.StatusCode;
    }

    public OAuthTokenResponse() { }

    public OAuthToken Token { get; set; }
    public bool IsError { get; set; }
    public string Error { get; set; }
    /// <summary>
    /// Requires both IsError and the exact, case-sensitive code; e.g. Error "invalid_grant" with
    /// IsError false gives false.
    /// </summary>
    public bool IsInvalidCredentialsError => IsError && Error == InvalidCredentialsError;
    public Exception Exception { get; set; }
    public HttpStatusCode? StatusCode { get; set; }
  }
}
