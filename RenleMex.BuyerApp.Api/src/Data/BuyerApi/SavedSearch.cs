/*
 * A saved search with its id, name and URL, each bound to a lower-case JSON key.
 */
using Newtonsoft.Json;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class SavedSearch
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
