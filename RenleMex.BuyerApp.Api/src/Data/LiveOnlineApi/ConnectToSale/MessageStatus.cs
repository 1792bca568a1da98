using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// The ids of every clerk message of the sale so far; the text of each is fetched by id.
    /// </summary>
    public class MessageStatus : StatusMessage
    {
        [JsonProperty("messageIds")]
        public List<long> MessageIds { get; set; }
    }
}
