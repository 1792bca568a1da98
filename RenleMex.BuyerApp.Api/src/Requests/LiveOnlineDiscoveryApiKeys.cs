/*
 * Constant link keys for live-online lookups. Const values are compiled into calling assemblies,
 * so changing one means rebuilding those callers.
 */
namespace RenleMex.BuyerApp.Api.Requests
{
    public static class LiveOnlineDiscoveryApiKeys
    {
        public const string WhoAmI = "whoami";
        public const string LotHeaderDetails = "lotheaderdetails";
        public const string FetchMessage = "fetchmessage";
        public const string FetchAllMessages = "fetchallmessages";
        public const string VideoInformation = "videoinformation";
    }
}
