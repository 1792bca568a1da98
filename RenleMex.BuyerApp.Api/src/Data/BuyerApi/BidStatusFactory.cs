/*
 * Maps a raw bid status string to a BidStatus value by case-insensitive comparison against four
 * known spellings, with Unknown as the fallback.
 */
using System;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public static class BidStatusFactory
    {
        public static BidStatus FromRaw(string raw)
        {
            // Lowercasing makes "AdminAccepted" match "adminaccepted"; a null raw gives a null
            // subject, which matches no case and returns Unknown instead of throwing.
            switch (raw?.ToLowerInvariant())
            {
                case "active":
                    return BidStatus.Active;
                case "unsuccessful":
                    return BidStatus.Unsuccessful;
                case "adminaccepted":
                    return BidStatus.AdminAccepted;
                case "adminrejected":
                    return BidStatus.AdminRejected;
                default:
                    return BidStatus.Unknown;
            }
        }
    }
}
