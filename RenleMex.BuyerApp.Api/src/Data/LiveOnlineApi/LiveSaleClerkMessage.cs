using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi
{
    /// <summary>
    /// A message from the clerk of a live sale. Subject may be the code of a predefined text.
    /// </summary>
    public class LiveSaleClerkMessage
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("messageBody")]
        public string MessageBody { get; set; }
    }
}
