namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public static class TimelineLotStatusFactory
{
    /// <summary>
    /// Matching ignores case; null, empty or any unlisted value gives Unknown.
    /// </summary>
    public static TimelineLotStatus FromRaw(string? e)
    {
        switch (e?.ToLowerInvariant())
        {
            case "now": return TimelineLotStatus.Now;
            case "near": return TimelineLotStatus.Near;
            case "far": return TimelineLotStatus.Far;
            case "finished": return TimelineLotStatus.Finished;
            default: return TimelineLotStatus.Unknown;
        }
    }
}
