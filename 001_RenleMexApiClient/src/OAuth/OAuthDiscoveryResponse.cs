/*
 * Library-independent copy of a discovery result: the token and user-info endpoints plus error
 * details. The parameterless constructor and the setters let it be built by hand.
 */
using System;
using System.Net;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthDiscoveryResponse
    {
        internal OAuthDiscoveryResponse(DiscoveryDocumentResponse response)
        {
            TokenEndpoint = response.TokenEndpoint;
            UserInfoEndpoint = response.UserInfoEndpoint;
            IsError = response.IsError;
            Error = response.Error;
            Exception = response.Exception;
            // Stays null when no HTTP response was received, e.g. when the server could not be
            // reached.
            StatusCode = response.HttpResponse?.StatusCode;
        }

        public OAuthDiscoveryResponse()
        {
        }

        public string TokenEndpoint { get; set; }
        
        public string UserInfoEndpoint { get; set; }
        
        public bool IsError { get; set; }
        
        public string Error { get; set; }
        
        public Exception Exception { get; set; }
        
        public HttpStatusCode? StatusCode { get; set; }
    
    }
}
