namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Maps raw sale status text to SaleStatus, ignoring case; the raw text is the member name, so
    /// "InProgress" and "inprogress" both give InProgress. Null or unlisted text gives Unknown.
    /// </summary>
    public static class SaleStatusFactory
    {
        public static SaleStatus FromRaw(string raw) => raw?.ToLowerInvariant() switch
        {
            "notstarted" => SaleStatus.NotStarted,
            "planned" => SaleStatus.Planned,
            "confirmed" => SaleStatus.Confirmed,
            "startingsoon" => SaleStatus.StartingSoon,
            "preview" => SaleStatus.Preview,
            "inprogress" => SaleStatus.InProgress,
            "postsaleadmin" => SaleStatus.PostSaleAdmin,
            "ended" => SaleStatus.Ended,
            "bidsessionstarting" => SaleStatus.BidSessionStarting,
            "liveonlinepublished" => SaleStatus.LiveOnlinePublished,
            "liveonlinedirty" => SaleStatus.LiveOnlineDirty,
            "liveonlinepublishing" => SaleStatus.LiveOnlinePublishing,
            "requestedextensionorprolongedpause" => SaleStatus.RequestedExtensionOrProlongedPause,
            _ => SaleStatus.Unknown
        };
    }
}
