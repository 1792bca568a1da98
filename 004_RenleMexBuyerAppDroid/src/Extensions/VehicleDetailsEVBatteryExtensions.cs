using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class VehicleDetailsEVBatteryExtensions
{
    /// <summary>
    /// Unknown grades show the not-tested icon, the same as NotTested, so a new grade never shows a
    /// blank space.
    /// </summary>
    public static int GetBatteryGradeIconResId(this EVBatteryGrade grade)
    {
        return grade switch
        {
            EVBatteryGrade.Excellent => Resource.Drawable.ic_ev_battery_health_excellent_large,
            EVBatteryGrade.VeryGood => Resource.Drawable.ic_ev_battery_health_very_good_large,
            EVBatteryGrade.Good => Resource.Drawable.ic_ev_battery_health_good_large,
            EVBatteryGrade.Fair => Resource.Drawable.ic_ev_battery_health_fair_large,
            EVBatteryGrade.Poor => Resource.Drawable.ic_ev_battery_health_poor_large,
            EVBatteryGrade.HighVoltageMalfunctioned => Resource.Drawable.ic_ev_battery_health_faulty_large,
            EVBatteryGrade.NotTested => Resource.Drawable.ic_ev_battery_health_not_tested_large,
            _ => Resource.Drawable.ic_ev_battery_health_not_tested_large,
        };
    }

    /// <summary>
    /// Follows the same fallback as the icon mapping, so an unknown grade's colour always matches
    /// its icon.
    /// </summary>
    public static Color GetBatteryGradeColor(this EVBatteryGrade grade, Context context)
    {
        var id = grade switch
        {
            EVBatteryGrade.Excellent => Resource.Color.VehicleEVHealthBatteryExcellentColor,
            EVBatteryGrade.VeryGood => Resource.Color.VehicleEVHealthBatteryVeryGoodColor,
            EVBatteryGrade.Good => Resource.Color.VehicleEVHealthBatteryGoodColor,
            EVBatteryGrade.Fair => Resource.Color.VehicleEVHealthBatteryFairColor,
            EVBatteryGrade.Poor => Resource.Color.VehicleEVHealthBatteryPoorColor,
            EVBatteryGrade.HighVoltageMalfunctioned => Resource.Color.VehicleEVHealthBatteryHVMalfunctionedColor,
            EVBatteryGrade.NotTested => Resource.Color.VehicleEVHealthBatteryNotTestedColor,
            _ => Resource.Color.VehicleEVHealthBatteryNotTestedColor,
        };

        // The colour resource id is resolved to an actual colour here.
        return context.GetColorCompat(id);
    }
}
