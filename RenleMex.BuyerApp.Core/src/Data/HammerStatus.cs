/*
 * Lists hammer and bid outcomes for a live lot. Unknown comes first, so default(HammerStatus) is
 * Unknown.
 */
namespace RenleMex.BuyerApp.Core.Data
{
    public enum HammerStatus
    {
        Unknown,
        GoingOnce,
        GoingTwice,
        Sold,
        GoingOnceProvisionally,
        GoingTwiceProvisionally,
        SoldProvisionally,
        BidAcknowledged,
        BidRejected,
        BidFromHighestBidder,
        NotValid,
        MinimumBidNotMet,
        ReserveNotMet
    }
}
