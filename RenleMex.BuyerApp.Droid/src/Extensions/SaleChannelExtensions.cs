/*
 * Loads the sale-channel badge for a search-result vehicle cell. ResourcesCompat resolves each
 * drawable against the context's Resources and Theme, so theme attributes inside the drawable take
 * effect.
 */
using RenleMex.BuyerApp.Core.ViewModels.Search;
using Android.Content;
using Android.Content.Res;
using AndroidX.Core.Content.Resources;
using Android.Graphics.Drawables;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class SaleChannelExtensions
    {
        public static Drawable GetSaleChannelImage(this SearchResultsVehicleCellViewModel.SaleChannelImage self, Context context)
        {
            // Each of the four channels has its own drawable, so PreBid gives sale_pre_bid. Any
            // other value returns null, which means no badge.
            return self switch
            {
                SearchResultsVehicleCellViewModel.SaleChannelImage.LiveOnlineBuyNow =>
                    ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.sale_live_online_buy_now, context.Theme),
                SearchResultsVehicleCellViewModel.SaleChannelImage.Online =>
                    ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.sale_online, context.Theme),
                SearchResultsVehicleCellViewModel.SaleChannelImage.PreBid =>
                    ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.sale_pre_bid, context.Theme),
                SearchResultsVehicleCellViewModel.SaleChannelImage.Live =>
                    ResourcesCompat.GetDrawable(context.Resources, Resource.Drawable.sale_live, context.Theme),
                _ => null
            };
        }
    }
}
