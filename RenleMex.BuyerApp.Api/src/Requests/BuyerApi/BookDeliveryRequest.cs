/*
 * Builds a POST that books a priced delivery. The quote id, address key, contact details and
 * comment are serialized to JSON at construction, and the address is set in SetLink from a
 * validated Link.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Books the delivery that a quote priced, to one of the buyer's addresses.
    /// </summary>
    public class BookDeliveryRequest : BuyerAppApiRequest<BookDeliveryResponse>, IResolvableRequest
    {
        public BookDeliveryRequest(string quoteId, string addressKey, string contactName, string phoneNumber, string comment)
        {
            // All five values go into the body as given; none is checked or changed here.
            var body = new BookDeliveryRequestBody { QuoteId = quoteId, AddressKey = addressKey, ContactName = contactName, PhoneNumber = phoneNumber, Comment = comment };
            // The content is built now, so the body is fixed before the link is known.
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "bookdelivery";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }

    /// <summary>
    /// The JSON shape of the delivery booking. Each property is written under the camel-case name
    /// in its JsonProperty attribute.
    /// </summary>
    public class BookDeliveryRequestBody
    {
        [JsonProperty("quoteId")]
        public string QuoteId { get; set; }

        [JsonProperty("addressKey")]
        public string AddressKey { get; set; }

        [JsonProperty("contactName")]
        public string ContactName { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
