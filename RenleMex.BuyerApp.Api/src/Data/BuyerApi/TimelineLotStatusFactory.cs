/*
 * Maps raw timeline lot status text to TimelineLotStatus for LotSummary.LotStatus, ignoring case.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public static class TimelineLotStatusFactory
{
    public static TimelineLotStatus FromRaw(string? raw)
    {
        // A null raw value gives a null switch value, which no case matches, so it returns
        // Unknown. Invariant lowercasing keeps "SOLD" mapping to Sold under any culture.
        switch (raw?.ToLowerInvariant())
        {
            case "now": return TimelineLotStatus.Now;
            case "near": return TimelineLotStatus.Near;
            case "far": return TimelineLotStatus.Far;
            case "finished": return TimelineLotStatus.Finished;
            case "withdrawn": return TimelineLotStatus.Withdrawn;
            case "sold": return TimelineLotStatus.Sold;
            case "next": return TimelineLotStatus.Next;
            case "future": return TimelineLotStatus.Future;
            default: return TimelineLotStatus.Unknown;
        }
    }
}
