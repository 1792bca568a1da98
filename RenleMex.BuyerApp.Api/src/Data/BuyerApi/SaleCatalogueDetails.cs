/*
 * Pairs two SalesInformation values, which Newtonsoft.Json maps to the JSON fields salesToday and
 * salesTomorrow.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class SaleCatalogueDetails
    {
        [JsonProperty("salesToday")]
        public SalesInformation SalesToday { get; set; }

        [JsonProperty("salesTomorrow")]
        public SalesInformation SalesTomorrow { get; set; }
    }
}
