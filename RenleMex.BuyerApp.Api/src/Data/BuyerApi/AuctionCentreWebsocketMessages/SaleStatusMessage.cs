/*
 * Maps a JSON sale status message by lower-case keys. Status and current lot are kept as raw
 * strings, and this class does no enum mapping.
 */
using Newtonsoft.Json;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi.AuctionCentreWebsocketMessages
{
    public class SaleStatusMessage
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("branchCode")]
        public string BranchCode { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("currentLot")]
        public string CurrentLot { get; set; }
    }
}
