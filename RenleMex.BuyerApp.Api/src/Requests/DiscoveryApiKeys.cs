/*
 * String keys that name discovery APIs; CollectionsRequest uses the buyer key as its
 * DiscoveryApiLinkKey.
 */
namespace RenleMex.BuyerApp.Api.Requests
{
    public static class DiscoveryApiKeys
    {
        public const string BuyerDiscoveryApiKey = "buyer";
        public const string NotificationsDiscoveryApiKey = "notifications";
        public const string LiveOnlineDiscoveryApiKey = "liveonline";
    }
}
