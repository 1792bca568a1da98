/*
 * Describes one dashboard tile: its kind, localised title, selection callback and whether extra
 * info is shown. Static factories build one tile kind each, wiring in the caller's callback.
 * Count, info, loading and error state start at their defaults and are filled in later by code in
 * the same assembly. The properties are plain, with no change notification, so later updates show
 * only when the tile is read again.
 */
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public class RalteMexDashboardTileViewModel
{
    /// <summary>
    /// TileType and TileTitle have private setters, so a tile's kind and title can only be fixed by
    /// the factories in this class.
    /// </summary>
    public enum Type
    { 
        Tracked,
        Purchases,
        Collections,
        Deliveries,
        Claims,
        Bids,
        Sundry,
        AccountBalance,
        NotificationsAndAlerts,
        Payment,
        Reporting,
        Settings,
        SupportOptions
    }
    public Type TileType { get; private set; }
    public string TileTitle { get; private set; }
    /// <summary>
    /// Count, info, loading flag, callback and extra-info flag can be set from within the assembly,
    /// so the dashboard can update a tile after creation; HasError can be set from anywhere.
    /// </summary>
    public string TileCount { get; internal set; }
    public string TileInfo { get; internal set; }
    public bool CountsLoading { get; internal set; }
    public bool HasError { get; set; }

    public Action OnSelected { get; internal set; }

    public bool ShouldDisplayExtraInfo { get; internal set; }

    public static RalteMexDashboardTileViewModel Tracked(Action action) =>
        new RalteMexDashboardTileViewModel
        {
            TileType = Type.Tracked,
            TileTitle = AppResources.RalteMexTrackedTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };

    public static RalteMexDashboardTileViewModel Purchases(Action action) =>
        new RalteMexDashboardTileViewModel
        { 
            TileType = Type.Purchases,
            TileTitle = AppResources.RalteMexPurchasesTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };

    public static RalteMexDashboardTileViewModel Collections(Action action) =>
        new RalteMexDashboardTileViewModel
        {
            TileType = Type.Collections,
            TileTitle = AppResources.Collections,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };

    public static RalteMexDashboardTileViewModel Deliveries(Action action) =>
        new RalteMexDashboardTileViewModel
        {
            TileType = Type.Deliveries,
            TileTitle = AppResources.RalteMexDeliveriesTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };

    public static RalteMexDashboardTileViewModel Claims(Action action) =>
        new RalteMexDashboardTileViewModel
        {
            TileType = Type.Claims,
            TileTitle = AppResources.RalteMexClaimsTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };
    /// <summary>
    /// Bids is the only factory here that turns ShouldDisplayExtraInfo off.
    /// </summary>
    public static RalteMexDashboardTileViewModel Bids(Action action) =>
        new RalteMexDashboardTileViewModel
        {
            TileType = Type.Bids,
            TileTitle = AppResources.RalteMexBidsTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = false
        };

    /// <summary>
    /// Target-typed new builds the same object as the explicit constructor calls above.
    /// </summary>
    public static RalteMexDashboardTileViewModel Sundry(Action action) =>
        new()
        {
            TileType = Type.Sundry,
            TileTitle = AppResources.RalteMexSundryTitle,
            OnSelected = action,
            ShouldDisplayExtraInfo = true
        };
}
