/*
 * Holds the buyer's provisional-bid vehicles with their hypermedia links, as deserialised by
 * Newtonsoft.Json.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class ProvisionalBidsResults
    {
        [JsonProperty("links")]
        public IList<Link> Links { get; set; }

        [JsonProperty("vehicles")]
        public List<ProvisionalBidVehicle> Vehicles { get; set; }
    }
}
