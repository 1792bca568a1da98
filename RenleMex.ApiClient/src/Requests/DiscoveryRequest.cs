/*
 * Fetches the link list from a discovery endpoint. The absolute-URI check rejects a relative path
 * as soon as the request is built, and the request is sent without authorization and never raises
 * the session-expired event.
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
        public DiscoveryRequest(string discoveryEndpointUri)
        {
            HttpRequest = new HttpRequestMessage {
                RequestUri = new Uri(discoveryEndpointUri, UriKind.Absolute),
                Method = HttpMethod.Get
            };
            HttpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
            ShouldAddAuthorization = false;
            ShouldTriggerSessionExpiredEvent = false;
        }
    }
}
