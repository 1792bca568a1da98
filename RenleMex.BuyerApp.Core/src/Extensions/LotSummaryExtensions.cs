/*
 * Sorts lots between the timeline and the waiting list by status. Withdrawn lots go only to
 * waiting, sold lots go to neither, and all others go to the timeline.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class LotSummaryExtensions
    {
        public static bool ShouldBeAddedToTimeline(this LotSummary lotSummary) =>
            lotSummary.LotStatus != TimelineLotStatus.Withdrawn && lotSummary.LotStatus != TimelineLotStatus.Sold;

        public static bool ShouldBeAddedToLotsWaiting(this LotSummary lotSummary) => lotSummary.LotStatus == TimelineLotStatus.Withdrawn;
    }
}
