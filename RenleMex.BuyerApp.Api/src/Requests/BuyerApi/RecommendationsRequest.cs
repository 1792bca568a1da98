/*
 * Builds a GET whose response is read as a list of recommended vehicles. The URI stays unset until
 * SetLink copies the resolved link's address as it is, adding no query, so SetLink must be called
 * before the request is sent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the vehicles recommended to the buyer.
    /// </summary>
    public class RecommendationsRequest : BuyerAppApiRequest<List<RecommendedVehicle>>, IResolvableRequest
    {
        public RecommendationsRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getrecommendations";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
