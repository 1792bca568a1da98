namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents collection status
    /// 0: collection not booked
    /// 1: collection booked 
    /// 2: status was not recognised
    /// </summary>
    public enum CollectionStatus
    {
        /// <summary>
        /// Only booked versus not booked is distinguished; anything else maps to Unknown.
        /// </summary>
        CollectionNotBooked = 0,
        CollectionBooked = 1,
        Unknown = 2,
    }
}
