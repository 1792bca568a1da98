/*
 * Maps a settings entry to its icon id. Only PaymentFees looks at targetValue: "test" selects
 * icon_fees_test, while "control", any other string and null all give icon_fees. The other listed
 * types ignore targetValue, and unlisted types return 0.
 */
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class RalteMexSettingsEntryViewModelExtensions
    {
        public static int GetSettingsEntryDrawableId(this RalteMexSettingsEntryViewModel self, string targetValue)
        {
            return self.EntryType switch
            {
                RalteMexSettingsEntryViewModel.Type.PaymentFees => targetValue switch
                {
                    "control" => Resource.Drawable.icon_fees,
                    "test" => Resource.Drawable.icon_fees_test,
                    _ => Resource.Drawable.icon_fees
                }, 
                RalteMexSettingsEntryViewModel.Type.UserSecurity => Resource.Drawable.icon_my_security,
                RalteMexSettingsEntryViewModel.Type.AppPreferences => Resource.Drawable.icon_my_preferences,
                RalteMexSettingsEntryViewModel.Type.Appearance => Resource.Drawable.icon_appearance,
                _ => 0
            };
        }
    }
}
