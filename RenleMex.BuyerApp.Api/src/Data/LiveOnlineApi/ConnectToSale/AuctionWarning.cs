/*
 * A sale socket message that adds the kind of warning, read from "warningType".
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    public class AuctionWarning : StatusMessage
    {
        [JsonProperty("warningType")]
        public WarningType WarningType { get; set; }
    }
}
