/*
 * Maps a vehicle list cell's header image state to its banner drawable id.
 */
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class VehicleCellHeaderImageExtensions
{
    public static int GetDrawableId(this VehicleCellHeaderImage cell)
    {
        switch (cell)
        {
            case VehicleCellHeaderImage.Live:
                return Resource.Drawable.ic_live_banner;
            case VehicleCellHeaderImage.BelowReserve:
                return Resource.Drawable.ic_belowreserve_banner;
            case VehicleCellHeaderImage.NoBid:
                return Resource.Drawable.ic_nobid_banner;
            default:
                // Any other value returns 0, which Android treats as no resource, so callers must
                // handle 0 as no banner.
                return 0;
        }
    }
}
