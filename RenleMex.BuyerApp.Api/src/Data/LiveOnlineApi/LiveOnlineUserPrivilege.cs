namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi
{
    /// <summary>
    /// Represents user connection privilege
    /// 0: a bidder
    /// 1: an admin with Clerk rights (live streaming capable)
    /// 2: an admin with Auctioneer rights (live streaming capable)
    /// 3: an admin with Observer rights (non bidder)
    /// 4: an admin with Viewer rights  (non bidder)
    /// 5: an admin with Admin rights  (non bidder)
    /// 6: an admin with Privileged rights  (non bidder)
    /// 7: a vendor
    /// 8: an invalid user
    /// 9: unknown
    /// </summary>
    public enum LiveOnlineUserPrivilege
    {
        /// <summary>
        /// Only Bidder and Vendor are non-admin roles. Observer, Viewer, Admin and Privileged are
        /// marked as non-bidders, and Invalid is separate from Unknown.
        /// </summary>
        Bidder=0,
        Clerk=1,
        Auctioneer=2,
        Observer=3,
        Viewer=4,
        Admin=5,
        Privileged=6,
        Vendor=7,
        Invalid=8,
        Unknown=9
    }
}
