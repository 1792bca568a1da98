using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Places or changes a proxy bid at the lot's "proxybid" link, with the same body as
    /// ConfirmProxyBidRequest.
    /// </summary>
    public class PlaceProxyBidRequest : BuyerAppApiRequest<BidResponse>
    {
        /// <summary>
        /// amount is in pence. significantFields must not be null; only its Fields and Language
        /// are sent.
        /// </summary>
        public PlaceProxyBidRequest(string url, long amount, string currencyCode, SignificantFields significantFields, DateTime expiryDate)
        {
            var link = new Link { Href = url };
            link.Validate();
            var expiryUtc = expiryDate.Kind == DateTimeKind.Local ? expiryDate.ToUniversalTime() : expiryDate;
            var expiryString = expiryUtc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            var body = new ProxyBidRequestBody { Amount = amount, CurrencyCode = currencyCode, SignificantFields = new SignificantFields { Fields = significantFields.Fields, Language = significantFields.Language }, ExpiryDate = expiryString };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(link.Href),
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }
    }
}
