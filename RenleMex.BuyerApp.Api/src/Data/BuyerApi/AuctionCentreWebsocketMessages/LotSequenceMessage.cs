/*
 * Holds a JSON auction centre websocket message: a code, a branch code and an ordered list of
 * sequence strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi.AuctionCentreWebsocketMessages
{
    public class LotSequenceMessage
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("branchCode")]
        public string BranchCode { get; set; }

        [JsonProperty("sequence")]
        public List<string> Sequence { get; set; }
    }
}
