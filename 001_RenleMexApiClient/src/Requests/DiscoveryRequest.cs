/*
 * GET request to a discovery endpoint whose body is a list of links.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient.Requests
{
    public class DiscoveryRequest : ApiRequest<List<Link>>
    {
        public DiscoveryRequest(string path)
        {
            // The path has to be absolute; a relative one makes the Uri constructor throw.
            HttpRequest = new HttpRequestMessage
            {
                RequestUri = new Uri(path, UriKind.Absolute), 
                Method = HttpMethod.Get
            };
            
            HttpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));

            // HttpApiClient skips adding the token header for this request.
            ShouldAddAuthorization = false;
        }
    }
}
