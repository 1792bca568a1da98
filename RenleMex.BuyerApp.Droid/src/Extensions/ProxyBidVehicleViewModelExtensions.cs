/*
 * Picks the footer background for a proxy-bid vehicle by type, all white rounded shapes:
 * AboveReserve gets a purple border, MaximumBid green and MinimumBid yellow.
 */
using Android.Content;
using Android.Graphics.Drawables;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class ProxyBidVehicleViewModelExtensions
    {
        public static Drawable GetFooterBackground(this ProxyBidVehicleViewModel.ProxyBidVehicleTypeVM self, Context context)
        {
            // Any other type returns null, leaving the footer with no background drawable.
            return self switch
            {
                ProxyBidVehicleViewModel.ProxyBidVehicleTypeVM.AboveReserve => context.GetDrawableCompat(Resource.Drawable.background_white_rounded_purple_border),
                ProxyBidVehicleViewModel.ProxyBidVehicleTypeVM.MaximumBid => context.GetDrawableCompat(Resource.Drawable.background_white_rounded_green_border),
                ProxyBidVehicleViewModel.ProxyBidVehicleTypeVM.MinimumBid => context.GetDrawableCompat(Resource.Drawable.background_white_rounded_yellow_border),
                _ => null
            };
        }
    }
}
