/*
 * Maps live-sale states (reserve status, auction warnings, lot status and hammer status) to
 * localized message text, and maps hammer status to a progress fraction. Warnings and lot statuses
 * each have a highlighted and a regular form. Only Skipped has regular text, so for every other
 * case a caller combining both forms gets an empty regular part. Unmatched values give the
 * unknown-reserve text, an empty string or zero progress rather than throwing.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class LiveSaleMessagesExtensions
    {
        /// <summary>
        /// ReserveMet is shown with the on-sale text, while Unknown and any unlisted value share
        /// the unknown text.
        /// </summary>
        public static string GetFormattedMessage(this ReserveStatusViewModel reserveStatus) => reserveStatus switch
        {
            ReserveStatusViewModel.Unknown => AppResources.ReserveStatusUnknown,
            ReserveStatusViewModel.ReserveNotMet => AppResources.ReserveStatusNotMet,
            ReserveStatusViewModel.ApproachingReserve => AppResources.ReserveStatusApproachingReserve,
            ReserveStatusViewModel.ReserveMet => AppResources.ReserveStatusOnSale,
            _ => AppResources.ReserveStatusUnknown
        };

        /// <summary>
        /// Several warning types share one text. LotSkipping and LotRestored both use the skipping
        /// warning. LotWithdrawing, WithdrawalCommitted, LotWithdrawalCancelled and SaleStatus all
        /// use the withdrawing warning.
        /// </summary>
        public static string GetHighlightedFormattedMessage(this AuctionWarning auctionWarning) => auctionWarning.WarningType switch
        {
            WarningType.LotSkipping => AppResources.SkippingLotWarning,
            WarningType.LotRestored => AppResources.SkippingLotWarning,
            WarningType.Skipped => AppResources.SkippedLotWarningHighlighted,
            WarningType.LotWithdrawing => AppResources.WithdrawingLotWarning,
            WarningType.WithdrawalCommitted => AppResources.WithdrawingLotWarning,
            WarningType.Withdrawn => AppResources.WithdrawnLotWarning,
            WarningType.LotWithdrawalCancelled => AppResources.WithdrawingLotWarning,
            WarningType.SaleStatus => AppResources.WithdrawingLotWarning,
            WarningType.NotSold => AppResources.NotSoldLotWarning,
            _ => string.Empty
        };

        public static string GetRegularFormattedMessage(this AuctionWarning auctionWarning) => auctionWarning.WarningType switch
        {
            WarningType.Skipped => AppResources.SkippedLotWarningRegular,
            _ => string.Empty
        };

        /// <summary>
        /// Mirrors the warning mapping for the three lot statuses that carry a message, using the
        /// same resources as the matching warning types.
        /// </summary>
        public static string GetHighlightedFormattedWarningMessage(this LotStatus lotStatus) => lotStatus switch
        {
            LotStatus.Skipped => AppResources.SkippedLotWarningHighlighted,
            LotStatus.Withdrawn => AppResources.WithdrawnLotWarning,
            LotStatus.NotSold => AppResources.NotSoldLotWarning,
            _ => string.Empty
        };

        public static string GetRegularFormattedWarningMessage(this LotStatus lotStatus) => lotStatus switch
        {
            LotStatus.Skipped => AppResources.SkippedLotWarningRegular,
            _ => string.Empty
        };

        /// <summary>
        /// Provisional going-once and going-twice states reuse the firm texts, but
        /// SoldProvisionally has its own text, so a provisional sale reads differently from a firm
        /// one.
        /// </summary>
        public static string GetFormattedMessage(this HammerStatus hammerStatus) => hammerStatus switch
        {
            HammerStatus.GoingOnce => AppResources.HammerStatusGoingOnce,
            HammerStatus.GoingOnceProvisionally => AppResources.HammerStatusGoingOnce,
            HammerStatus.GoingTwice => AppResources.HammerStatusGoingTwice,
            HammerStatus.GoingTwiceProvisionally => AppResources.HammerStatusGoingTwice,
            HammerStatus.Sold => AppResources.HammerStatusSold,
            HammerStatus.SoldProvisionally => AppResources.HammerStatusSoldProvisionally,
            _ => string.Empty
        };

        /// <summary>
        /// Fills progress in three steps and treats provisional states the same as firm ones. For
        /// example, GoingTwiceProvisionally returns 0.66, and any status not listed returns 0.
        /// </summary>
        public static float GetProgress(this HammerStatus hammerStatus)
        {
            float goingOnce = 0.33f;
            float goingTwice = 0.66f;
            float sold = 1f;

            return hammerStatus switch
            {
                HammerStatus.GoingOnce => goingOnce,
                HammerStatus.GoingTwice => goingTwice,
                HammerStatus.Sold => sold,
                HammerStatus.GoingOnceProvisionally => goingOnce,
                HammerStatus.GoingTwiceProvisionally => goingTwice,
                HammerStatus.SoldProvisionally => sold,
                _ => 0.0f,
            };
        }
    }
}
