/*
 * Copies the token and user info endpoints and the error state from an IdentityModel discovery
 * result into a settable model.
 */
using IdentityModel.Client;
using System;
using System.Net;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthDiscoveryResponse
  {
    internal OAuthDiscoveryResponse(DiscoveryDocumentResponse discoveryResponse)
    {
      TokenEndpoint = discoveryResponse.TokenEndpoint;
      UserInfoEndpoint = discoveryResponse.UserInfoEndpoint;

      IsError = discoveryResponse.IsError;
      Error = discoveryResponse.Error;
      Exception = discoveryResponse.Exception;
      // Stays null when no HTTP response was received, which OAuthException reads as a
      // connectivity issue.
      StatusCode = discoveryResponse.HttpResponse?.StatusCode;
    }

    public OAuthDiscoveryResponse() { }

    public string TokenEndpoint { get; set; }
    public string UserInfoEndpoint { get; set; }
    public bool IsError { get; set; }
    public string Error { get; set; }
    public Exception Exception { get; set; }
    public HttpStatusCode? StatusCode { get; set; }
  }
}
