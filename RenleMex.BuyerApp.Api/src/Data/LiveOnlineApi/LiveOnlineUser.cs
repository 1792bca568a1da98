using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi
{
    /// <summary>
    /// The live-online user behind the token ("whoami"); only a Bidder may bid.
    /// </summary>
    public class LiveOnlineUser
    {
        /// <summary>
        /// Kept as sent, so the user profile can store it; Privilege is the typed value.
        /// </summary>
        [JsonProperty("privilege")]
        public string PrivilegeRaw { get; set; }

        [JsonIgnore]
        public LiveOnlineUserPrivilege Privilege => LiveOnlineUserPrivilegeFactory.FromRaw(PrivilegeRaw);
    }

    public static class LiveOnlineUserPrivilegeFactory
    {
        /// <summary>
        /// The raw text is the member name, matched ignoring case, so "bidder" gives Bidder. Null
        /// or
        /// unlisted text gives Unknown.
        /// </summary>
        public static LiveOnlineUserPrivilege FromRaw(string raw) => raw?.ToLowerInvariant() switch
        {
            "bidder" => LiveOnlineUserPrivilege.Bidder,
            "clerk" => LiveOnlineUserPrivilege.Clerk,
            "auctioneer" => LiveOnlineUserPrivilege.Auctioneer,
            "observer" => LiveOnlineUserPrivilege.Observer,
            "viewer" => LiveOnlineUserPrivilege.Viewer,
            "admin" => LiveOnlineUserPrivilege.Admin,
            "privileged" => LiveOnlineUserPrivilege.Privileged,
            "vendor" => LiveOnlineUserPrivilege.Vendor,
            "invalid" => LiveOnlineUserPrivilege.Invalid,
            _ => LiveOnlineUserPrivilege.Unknown
        };
    }
}
