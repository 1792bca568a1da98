/*
 * Maps a vehicle details header state to a status color and a small header banner. It mirrors the
 * timeline lot status mapping, with a Preview state added. Both methods have a default branch, so
 * every unlisted state gets the white text color and the live banner.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content.Resources;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class VehicleDetailsHeaderViewModelExtensions
{
    public static Color GetTimelineColor(this VehicleDetailsHeaderViewModel viewModel, Context context)
    {
        var resources = context.Resources;
        // Every branch, the default included, overwrites this 0. The stored value is a resolved
        // ARGB color, not a resource id.
        var id = 0;
        switch (viewModel)
        {
            case VehicleDetailsHeaderViewModel.Preview:
                id = ResourcesCompat.GetColor(resources, Resource.Color.PreviewLotStatusColor, context.Theme);
                break;
            case VehicleDetailsHeaderViewModel.SoldLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.SoldLotStatusColor, context.Theme);
                break;
            case VehicleDetailsHeaderViewModel.NoBidLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.NoBidLotStatusColor, context.Theme);
                break;
            case VehicleDetailsHeaderViewModel.BelowReserveLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.BelowReserveLotStatusColor, context.Theme);
                break;
            default:
                // Unlike the timeline lot version, unmatched states get white here instead of
                // transparent.
                id = ResourcesCompat.GetColor(resources, Resource.Color.WhiteText, context.Theme);
                break;

        }

        return new Color(id);
    }

    public static int GetVehicleDetailsHeaderDrawableId(this VehicleDetailsHeaderViewModel viewModel)
    {
        switch (viewModel)
        {
            case VehicleDetailsHeaderViewModel.Preview:
                return Resource.Drawable.ic_preview_banner_small;
            case VehicleDetailsHeaderViewModel.SoldLot:
                return Resource.Drawable.ic_sold_banner_small;
            case VehicleDetailsHeaderViewModel.BelowReserveLot:
                return Resource.Drawable.ic_belowreserve_banner_small;
            case VehicleDetailsHeaderViewModel.NoBidLot:
                return Resource.Drawable.ic_nobid_banner_small;
            default:
                // The default branch also covers any state added to the enum later.
                return Resource.Drawable.ic_live_banner_small;
        }
    }
}
