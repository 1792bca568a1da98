/*
 * Turns an EV battery grade into a large health icon id and a display color. A through E, X and
 * Ungraded each have their own resources. Any unlisted grade falls back to the not-tested icon and
 * color, the same as Ungraded, so both switches always give a usable value.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class VehicleDetailsEVBatteryExtensions
{
    /// <summary>
    /// Grade X maps to the faulty icon and Ungraded to the not-tested icon.
    /// </summary>
    public static int GetBatteryGradeIconResId(this EVBatteryGrade grade)
    {
        return grade switch
        {
            EVBatteryGrade.A => Resource.Drawable.ic_ev_battery_health_excellent_large,
            EVBatteryGrade.B => Resource.Drawable.ic_ev_battery_health_very_good_large,
            EVBatteryGrade.C => Resource.Drawable.ic_ev_battery_health_good_large,
            EVBatteryGrade.D => Resource.Drawable.ic_ev_battery_health_fair_large,
            EVBatteryGrade.E => Resource.Drawable.ic_ev_battery_health_poor_large,
            EVBatteryGrade.X => Resource.Drawable.ic_ev_battery_health_faulty_large,
            EVBatteryGrade.Ungraded => Resource.Drawable.ic_ev_battery_health_not_tested_large,
            _ => Resource.Drawable.ic_ev_battery_health_not_tested_large,
        };
    }

    /// <summary>
    /// Picks the color resource id first, then resolves it to a Color through GetColorCompat with
    /// the caller's context.
    /// </summary>
    public static Color GetBatteryGradeColor(this EVBatteryGrade grade, Context context)
    {
        var id = grade switch
        {
            EVBatteryGrade.A => Resource.Color.VehicleEVHealthBatteryExcellentColor,
            EVBatteryGrade.B => Resource.Color.VehicleEVHealthBatteryVeryGoodColor,
            EVBatteryGrade.C => Resource.Color.VehicleEVHealthBatteryGoodColor,
            EVBatteryGrade.D => Resource.Color.VehicleEVHealthBatteryFairColor,
            EVBatteryGrade.E => Resource.Color.VehicleEVHealthBatteryPoorColor,
            EVBatteryGrade.X => Resource.Color.VehicleEVHealthBatteryHVMalfunctionedColor,
            EVBatteryGrade.Ungraded => Resource.Color.VehicleEVHealthBatteryNotTestedColor,
            _ => Resource.Color.VehicleEVHealthBatteryNotTestedColor,
        };

        return context.GetColorCompat(id);
    }
}
