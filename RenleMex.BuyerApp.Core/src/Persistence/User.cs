/*
 * Describes the signed-in user as kept in settings; only the JSON-named string properties are
 * serialized, while the privilege and bidder flags are computed from the raw privilege string each
 * time they are read.
 */
using Newtonsoft.Json;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Core.Persistence
{
    public class User
    {
        [JsonProperty("AnalyticsId")]
        public string AnalyticsId { get; set; }

        [JsonProperty("AnalyticsRole")]
        public string AnalyticsRole { get; set; }

        [JsonProperty("LoginEmail")]
        public string LoginEmail { get; set; }

        [JsonProperty("LiveOnlineUserPrivilegeRaw")]
        public string LiveOnlineUserPrivilegeRaw { get; set; }

        [JsonProperty("UserName")]
        public string UserName { get; set; }

        [JsonProperty("CompanyName")]
        public string CompanyName { get; set; }

        [JsonProperty("CardColour")]
        public string CardColour { get; set; }

        [JsonProperty("CasNumber")]
        public string CasNumber { get; set; }
        
        [JsonProperty("SsoId")]
        public string SsoId { get; set; }

        /// <summary>
        /// Recomputed on every access by passing the raw string to the factory, so changing
        /// LiveOnlineUserPrivilegeRaw changes this result.
        /// </summary>
        [JsonIgnore]
        public LiveOnlineUserPrivilege LiveOnlineUserPrivilege => LiveOnlineUserPrivilegeFactory.FromRaw(LiveOnlineUserPrivilegeRaw);

        [JsonIgnore]
        public bool IsBidder => LiveOnlineUserPrivilege == LiveOnlineUserPrivilege.Bidder;

        /// <summary>
        /// True only when a raw privilege string is present and non-empty.
        /// </summary>
        [JsonIgnore]
        public bool HasLiveOnlineUserPrivilegeInfo => !string.IsNullOrEmpty(LiveOnlineUserPrivilegeRaw);
    }
}
