using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads a lot's proxy bidding state from the lot's "proxybiddingInfo" link.
    /// </summary>
    public class ProxyBiddingInfoRequest : BuyerAppApiRequest<ProxyBiddingInfo>
    {
        public ProxyBiddingInfoRequest(string url)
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
