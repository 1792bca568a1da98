/*
 * Maps a timeline lot status to a display color, an up-next icon and a small vehicle-details
 * header banner. Colors are resolved from resources against the context's theme. The drawable
 * methods return resource ids and have a fallback arm for statuses not listed.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content.Resources;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class TimelineLotStatusViewModelExtensions
{
    public static Color GetTimelineColor(this TimelineLotStatusViewModel lotStatus, Context context)
    {
        var resources = context.Resources;
        // Despite its name, id holds the resolved ARGB color value, not a resource id. A status
        // that matches no case leaves it at 0, which becomes fully transparent black.
        var id = 0;
        switch (lotStatus)
        {
            case TimelineLotStatusViewModel.SoldLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.SoldLotStatusColor, context.Theme);
                break;
            case TimelineLotStatusViewModel.NoBidLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.NoBidLotStatusColor, context.Theme);
                break;
            case TimelineLotStatusViewModel.BelowReserveLot:
                id = ResourcesCompat.GetColor(resources, Resource.Color.BelowReserveLotStatusColor, context.Theme);
                break;
            case TimelineLotStatusViewModel.Live:
                // Live lots use the white text color.
                id = ResourcesCompat.GetColor(resources, Resource.Color.WhiteText, context.Theme);
                break;
        }

        return new Color(id);
    }

    public static int GetUpNextDrawableId(this TimelineLotStatusViewModel lotStatus)
    {
        // Every status other than sold, no bid and below reserve, Live included, gets the bell
        // icon.
        return lotStatus switch
        {
            TimelineLotStatusViewModel.SoldLot => Resource.Drawable.ic_sold_lg,
            TimelineLotStatusViewModel.NoBidLot => Resource.Drawable.ic_no_bid_lg,
            TimelineLotStatusViewModel.BelowReserveLot => Resource.Drawable.ic_below_reserve_lg,
            _ => Resource.Drawable.ic_bell_lg,
        };
    }

    public static int GetVehicleDetailsHeaderDrawableId(this TimelineLotStatusViewModel lotStatus)
    {
        // Unlisted statuses fall back to the live banner.
        return lotStatus switch
        {
            TimelineLotStatusViewModel.SoldLot => Resource.Drawable.ic_sold_banner_small,
            TimelineLotStatusViewModel.BelowReserveLot => Resource.Drawable.ic_belowreserve_banner_small,
            TimelineLotStatusViewModel.NoBidLot => Resource.Drawable.ic_nobid_banner_small,
            _ => Resource.Drawable.ic_live_banner_small
        };
    }
}
