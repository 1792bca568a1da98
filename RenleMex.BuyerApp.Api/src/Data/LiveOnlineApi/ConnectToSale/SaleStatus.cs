using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// The sale's state and the lot now on sale; a CurrentLotId of 0 means no lot.
    /// </summary>
    public class SaleStatus : StatusMessage
    {
        [JsonProperty("currentLotId")]
        public long CurrentLotId { get; set; }

        [JsonProperty("state")]
        public SaleState State { get; set; }
    }
}
