using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// What every message on the sale socket carries: its type, which says which message class the
    /// rest of it reads as.
    /// </summary>
    public class StatusMessage
    {
        [JsonProperty("type")]
        public StatusMessageType Type { get; set; }
    }
}
