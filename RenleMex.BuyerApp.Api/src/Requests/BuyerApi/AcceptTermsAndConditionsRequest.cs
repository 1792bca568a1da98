using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Records that the buyer accepted the terms and conditions. Nothing is sent but the request.
    /// </summary>
    public class AcceptTermsAndConditionsRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        public AcceptTermsAndConditionsRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Post };
        }

        public string LinkKey => "accepttermsandconditions";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
