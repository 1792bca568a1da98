using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// The server's echo of a heartbeat, carrying back the ticks the client sent.
    /// </summary>
    public class HeartBeat : StatusMessage
    {
        [JsonProperty("uuid")]
        public long UUID { get; set; }
    }
}
