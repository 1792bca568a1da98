/*
 * Turns a sale channel value into its localized display name with one switch over the shared
 * resource strings.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.Extensions
{
    /// <summary>
    /// Holds no state; a new SaleChannel member needs its own switch arm and resource string to
    /// show a specific name.
    /// </summary>
    public static class SaleChannelExtensions
    {
        /// <summary>
        /// Unlisted channels show the unknown-channel text.
        /// </summary>
        public static string GetFormattedName(this SaleChannel saleChannel) => saleChannel switch
        {
            SaleChannel.BidNow => AppResources.SaleChannelBidNow,
            SaleChannel.BuyNow => AppResources.SaleChannelBuyNow,
            SaleChannel.EAuction => AppResources.SaleChannelEauction,
            SaleChannel.LiveOnline => AppResources.SaleChannelLiveOnline,
            SaleChannel.Physical => AppResources.SaleChannelPhysical,
            _ => AppResources.SaleChannelUnknown
        };
    }
}
