using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// The texts of the clerk's predefined messages, by code.
    /// </summary>
    public class ClerkMessageTranslations
    {
        [JsonProperty("messages")]
        public List<ClerkMessageTranslation> Messages { get; set; }
    }
}
