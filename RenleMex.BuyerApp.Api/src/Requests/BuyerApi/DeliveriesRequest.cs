/*
 * Builds a GET request for DeliveryVehicles whose address is filled in later: the constructor sets
 * only the method, and SetLink supplies the URI from a link's Href.
 */
using System;
using System.Net.Http;

using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class DeliveriesRequest : BuyerAppApiRequest<DeliveryVehicles>, IResolvableRequest
    {
        public DeliveriesRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "deliverylist";

        public string DiscoveryApiLinkKey => "buyer";

        public void SetLink(Link link)
        {
            link.Validate();

            // Until this runs, the request has no URI; a relative or malformed Href makes new Uri
            // throw.
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
