/*
 * Builds a POST that places a proxy bid on one vehicle registration. The constructor serializes
 * amount, currency, significant fields and an expiry string into a UTF-8 JSON body, so the payload
 * is fixed before any link is known. SetLink only puts the registration number into the link in
 * place of "{vrm}".
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Requests;
using System.Text;
using Newtonsoft.Json;
using System.Globalization;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ConfirmProxyBidRequest : BuyerAppApiRequest<BidResponse>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private string _registrationNumber;

        public ConfirmProxyBidRequest(string registrationNumber, long amount, string currencyCode, DateTime expiryDate, SignificantFields significantFields)
        {
            // The invariant culture keeps the digits and separators independent of the device
            // locale. For example, 5 March 2024 at 14:07:09 becomes "2024-03-05T14:07:09Z". The
            // value is converted to UTC when its kind is local, and is otherwise formatted as given.
            var expiryUtc = expiryDate.Kind == DateTimeKind.Local ? expiryDate.ToUniversalTime() : expiryDate;
            var expiryString = expiryUtc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            // significantFields must not be null, because its Fields and Language are read here;
            // they are copied into a new SignificantFields object, not sent as the caller's
            // instance.
            var body = new ProxyBidRequestBody{Amount = amount, CurrencyCode = currencyCode, SignificantFields = new SignificantFields{Fields = significantFields.Fields, Language = significantFields.Language}, ExpiryDate = expiryString};
            _registrationNumber = registrationNumber;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey { get; } = "placeproxybid";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            HttpRequest.RequestUri = new Uri(link.Replace(VrmPlaceholder, _registrationNumber).Href);
        }
    }

    /// <summary>
    /// Gives the shape of the proxy bid JSON body. The JsonProperty attributes set the camelCase
    /// field names that are sent. The expiry is a preformatted string, so Newtonsoft's own date
    /// formatting never applies to it.
    /// </summary>
    public class ProxyBidRequestBody
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        [JsonProperty("significantFields")]
        public SignificantFields SignificantFields { get; set; }

        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }
    }
}
