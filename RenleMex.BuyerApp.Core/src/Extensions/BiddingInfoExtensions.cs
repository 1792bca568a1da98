/*
 * Builds display strings from an auction lot's bidding info. Prices get the localized currency
 * prefix and whole-number grouping, and the user's bid status maps to a localized label.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class BiddingInfoExtensions
    {
        public static string GetFormattedBuyNowPrice(this BiddingInfo biddingInfo)
        {
            // n0 uses the current culture and shows no decimals, so a BuyNowPrice of 12500 becomes
            // the unit prefix followed by "12,500" under an English culture.
            return
                $"{AppResources.PriceRangeUnitOfMeasure}{string.Format("{0:n0}", biddingInfo.BuyNowPrice)}";
        }

        public static string GetFormattedCurrentBidAmount(this BiddingInfo biddingInfo)
        {
            return
                $"{AppResources.PriceRangeUnitOfMeasure}{string.Format("{0:n0}", biddingInfo.CurrentBidAmount)}";
        }

        public static string GetFormattedUserBidStatus(this BiddingInfo biddingInfo)
        {
            // A null biddingInfo, a null status, or any status other than WithYou and AgainstYou
            // falls through to the no-bids label.
            switch (biddingInfo?.UserBidStatus)
            {
                case UserBidStatus.WithYou:
                    return AppResources.UserBidStatusWithYou;
                case UserBidStatus.AgainstYou:
                    return AppResources.UserBidStatusAgainstYou;
                default:
                    return AppResources.UserBidStatusNoBids;
            }
        }
    }
}
