using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads a lot's bidding state from the lot's "biddingInfo" link.
    /// </summary>
    public class BiddingInfoRequest : BuyerAppApiRequest<BiddingInfo>
    {
        public BiddingInfoRequest(string url)
        {
            var link = new Link { Href = url };
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
