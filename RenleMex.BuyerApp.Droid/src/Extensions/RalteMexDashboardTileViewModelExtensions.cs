/*
 * Gives a dashboard tile its icon and its accessibility label, both taken from the tile's
 * TileType. An unlisted type gets icon id 0, Android's null resource id.
 */
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class RalteMexDashboardTileViewModelExtensions
    {
        public static int GetDashboardTileDrawableId(this RalteMexDashboardTileViewModel self)
        {
            return self.TileType switch
            {
                RalteMexDashboardTileViewModel.Type.AccountBalance => Resource.Drawable.icon_accounts,
                RalteMexDashboardTileViewModel.Type.NotificationsAndAlerts => Resource.Drawable.icon_notifications_alerts,
                RalteMexDashboardTileViewModel.Type.Payment => Resource.Drawable.icon_payment_method,
                RalteMexDashboardTileViewModel.Type.Purchases => Resource.Drawable.icon_purchases,
                RalteMexDashboardTileViewModel.Type.Reporting => Resource.Drawable.icon_reporting,
                RalteMexDashboardTileViewModel.Type.Settings => Resource.Drawable.icon_settings_raltemex,
                RalteMexDashboardTileViewModel.Type.SupportOptions => Resource.Drawable.icon_support,
                _ => 0
            };
        }

        public static string GetDashboardTileContentDescription(this RalteMexDashboardTileViewModel self)
        {
            // The label is the enum name plus "Tile", so Payment becomes "PaymentTile". Renaming
            // an enum member changes the label. An undefined numeric value prints as its number,
            // for example "9Tile".
            return $"{self.TileType}Tile";
        }
    }
}
