namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Outcome of a booking request, read by name from the "status" field.
    /// </summary>
    public enum ListResponseStatus
    {
        Success = 0,
        Failure = 1
    }
}
