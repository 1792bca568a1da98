namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represent status message enum values.
    ///     0: Bidding
    ///     1: Sale
    ///     2: BidScale
    ///     3: AuctionWarning
    ///     4: Message
    ///     5: BidderCount
    ///     6: VendorCue
    ///     7: ConnectedUsers
    ///     8: RefreshVideoContent - Client should request new video content versions from the service.
    ///     9. HeartBeat
    ///     10: Unknown/Unmanaged type
    /// </summary>
    public enum StatusMessageType
    {
        /// <summary>
        /// Each value selects the kind of status message received. Values are explicit, and
        /// HeartBeat is 9, so reordering members is harmless.
        /// </summary>
        Bidding = 0,
        Sale = 1,
        BidScale = 2,
        AuctionWarning = 3,
        Message = 4,
        BidderCount = 5,
        VendorCue = 6,
        ConnectedUsers = 7,
        RefreshVideoContent = 8,
        HeartBeat = 9,
        Unknown = 10
    }
}
