/*
 * Builds a POST whose JSON body carries a post code and an address key; the request has no address
 * until SetLink sets it from the Link passed in.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Adds an address, picked from those found at a post code, to the buyer's delivery address
    /// book.
    /// </summary>
    public class AddAddressRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        public AddAddressRequest(string postCode, string addressKey)
        {
            // The body is serialized once, here, so the arguments are fixed into the content
            // before any link is known.
            var body = new AddAddressRequestBody { PostCode = postCode, AddressKey = addressKey };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "addaddress";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            // Validate is called before Href is used, so whatever it checks is done before new Uri
            // parses the string.
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }

    public class AddAddressRequestBody
    {
        [JsonProperty("postCode")]
        public string PostCode { get; set; }

        [JsonProperty("addressKey")]
        public string AddressKey { get; set; }
    }
}
