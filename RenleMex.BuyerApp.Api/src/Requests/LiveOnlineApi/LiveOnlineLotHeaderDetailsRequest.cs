/*
 * Builds a GET request for one lot's header details from the live online API by putting the lot id
 * into the link's {lotId} placeholder.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    public class LiveOnlineLotHeaderDetailsRequest : BuyerAppApiRequest<LiveOnlineLotHeaderDetails>, IResolvableRequest
    {

        private const string Placeholder = "{lotId}";
        private long _lotId;

        public LiveOnlineLotHeaderDetailsRequest(long lotId)
        {
            _lotId = lotId;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }


        public string LinkKey => "lotheaderdetails";

        public string DiscoveryApiLinkKey => "liveonline";

        public void SetLink(Link link)
        {
            // The lot id is written as decimal text, so 42 puts "42" in place of {lotId}. The
            // result must be an absolute URI, or the Uri constructor throws.
            HttpRequest.RequestUri = new Uri(link.Replace(Placeholder, $"{_lotId}").Href);
        }

    }
}
