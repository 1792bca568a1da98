/*
 * Shape of one delivery address entry from the buyer API: a key, a display value, a comment and a
 * postcode, bound to camelCase JSON names.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class DeliveryAddress
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }
    }
}
