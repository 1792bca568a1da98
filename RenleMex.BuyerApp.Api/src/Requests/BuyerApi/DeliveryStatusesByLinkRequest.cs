/*
 * Builds a GET request for vehicle delivery statuses from a link the caller already holds. The
 * link is validated, and its href becomes the URI in the constructor.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class DeliveryStatusesByLinkRequest : BuyerAppApiRequest<DeliveryVehicles>
    {
        public DeliveryStatusesByLinkRequest(Link link)
        {
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
