using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Places a bid, or buys now, at the lot's "bid" link. The body is built when the request is.
    /// </summary>
    public class PlaceBidRequest : BuyerAppApiRequest<BidResponse>
    {
        public PlaceBidRequest(string url, decimal amount, string currencyCode, BidAction bidAction)
        {
            var link = new Link { Href = url };
            link.Validate();
            var body = new PlaceBidRequestBody { Amount = amount, CurrencyCode = currencyCode, Action = bidAction };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(link.Href),
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }
    }

    /// <summary>
    /// The amount is in whole currency units; the action goes as its number (0 bid, 1 buy now).
    /// </summary>
    public class PlaceBidRequestBody
    {
        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        [JsonProperty("action")]
        public BidAction Action { get; set; }
    }
}
