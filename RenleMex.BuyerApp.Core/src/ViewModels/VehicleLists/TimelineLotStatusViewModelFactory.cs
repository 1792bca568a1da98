/*
 * Converts the API's timeline lot status into the matching view model value.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

internal static class TimelineLotStatusViewModelFactory
{
    internal static TimelineLotStatusViewModel CreateFromTimelineLotStatus(TimelineLotStatus timelineLotStatus)
    {
        switch (timelineLotStatus)
        {
            case TimelineLotStatus.Now:
                return TimelineLotStatusViewModel.Now;
            case TimelineLotStatus.Near:
                return TimelineLotStatusViewModel.Near;
            case TimelineLotStatus.Far:
                return TimelineLotStatusViewModel.Far;
            // Any status other than Now, Near or Far, including undefined enum values, maps to
            // Unknown.
            default:
                return TimelineLotStatusViewModel.Unknown;
        }
    } 
}
