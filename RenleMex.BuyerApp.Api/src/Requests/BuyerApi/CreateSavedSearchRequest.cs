using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Saves the current search under a name. A name the buyer already uses is refused with a 400
    /// and the error "AlreadyExists".
    /// </summary>
    public class CreateSavedSearchRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        public CreateSavedSearchRequest(string name, bool receiveStockAlerts, IReadOnlyDictionary<string, IReadOnlyList<string>> filterQuery, IReadOnlyDictionary<string, string> additionalQuery)
        {
            var body = new CreateSavedSearchRequestBody { Name = name, ReceiveStockAlerts = receiveStockAlerts, FilterQuery = filterQuery, AdditionalQuery = additionalQuery };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "createsavedsearch";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }

    /// <summary>
    /// The filters and additional values are those a search sends as its query, for example
    /// {"Make": ["Ford"]} and {"sort": "price"}.
    /// </summary>
    public class CreateSavedSearchRequestBody
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("receiveStockAlerts")]
        public bool ReceiveStockAlerts { get; set; }

        [JsonProperty("filterQuery")]
        public IReadOnlyDictionary<string, IReadOnlyList<string>> FilterQuery { get; set; }

        [JsonProperty("additionalQuery")]
        public IReadOnlyDictionary<string, string> AdditionalQuery { get; set; }
    }
}
