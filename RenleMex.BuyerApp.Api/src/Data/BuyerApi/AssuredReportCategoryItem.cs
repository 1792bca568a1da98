/*
 * Maps one report category from JSON: key, label and severity code as strings, plus green, amber
 * and red tallies, which are non-nullable ints and so read as 0 when their keys are missing.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class AssuredReportCategoryItem
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
  
        [JsonProperty("severityCode")]
        public string SeverityCode { get; set; }

        [JsonProperty("numberOfGreen")]
        public int NumberOfGreen { get; set; }

        [JsonProperty("numberOfAmber")]
        public int NumberOfAmber { get; set; }

        [JsonProperty("numberOfRed")]
        public int NumberOfRed { get; set; }
    }   
}
