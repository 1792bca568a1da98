using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// The newest published version and the oldest one still allowed to run.
    /// </summary>
    public class AppVersions
    {
        [JsonProperty("latest")]
        public AppVersion Latest { get; set; }

        [JsonProperty("minimum")]
        public AppVersion Minimum { get; set; }
    }

    public class AppVersion
    {
        [JsonProperty("versionCode")]
        public int VersionCode { get; set; }

        [JsonProperty("versionName")]
        public string VersionName { get; set; }

        [JsonProperty("realeaseNotes")]
        public string RealeaseNotes { get; set; }
    }
}
