/*
 * Holds the names of degraded services reported by the buyer API, read from the "degradedServices"
 * JSON array.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class DegradedServicesInformation
    {
        [JsonProperty("degradedServices")]
        public IList<string> DegradedServices { get; set; }
    }
}
