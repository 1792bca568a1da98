/*
 * Maps a vehicle tracking state to the bell icon for the details screen. It also maps the state to
 * fixed identifier strings used as content descriptions on the details, search and live sale
 * buttons.
 */
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class VehicleTrackingStateExtensions
{
    public static int GetDetailsImageResourceId(this VehicleTrackingState self)
    {
        switch (self)
        {
            case VehicleTrackingState.Untracked:
                return Resource.Drawable.ic_bell_normal;
            case VehicleTrackingState.Tracked:
                return Resource.Drawable.ic_bell_active;
            default:
                // Unlisted states show the active bell, the same as Tracked.
                return Resource.Drawable.ic_bell_active;
        }
    }

    public static string GetDetailsContentDescription(this VehicleTrackingState self)
    {
        switch (self)
        {
            case VehicleTrackingState.Untracked:
                return "UntrackBarButtonItem";
            case VehicleTrackingState.Tracked:
                return "TrackBarButtonItem";
            default:
                // States other than Untracked and Tracked get an empty description. The returned
                // strings are literal identifiers, not localized text.
                return string.Empty;
        }
    }

    public static string GetSearchContentDescription(this VehicleTrackingState self)
    {
        switch (self)
        {
            case VehicleTrackingState.Untracked:
                return "SearchTrackedButton";
            case VehicleTrackingState.Tracked:
                return "SearchUntrackedButton";
            default:
                // Same empty fallback as the details and live sale variants, so all three
                // description methods agree on unknown states.
                return string.Empty;
        }
    }

    public static string GetLiveSaleContentDescription(this VehicleTrackingState self)
    {
        switch (self)
        {
            case VehicleTrackingState.Untracked:
                return "LiveSaleTrackedButton";
            case VehicleTrackingState.Tracked:
                return "LiveSaleUntrackedButton";
            default:
                return string.Empty;
        }
    }
}
