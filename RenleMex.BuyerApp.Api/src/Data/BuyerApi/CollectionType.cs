namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents collection type
    /// 0: driver 
    /// 1: single transporter
    /// 2: multi transporter
    /// 3: unknown
    /// </summary>
    public enum CollectionType
    {
        /// <summary>
        /// The numeric values are explicit, with Unknown as the last member.
        /// </summary>
        Driver = 0,
        SingleTransporter = 1,
        MultiTransporter = 2,
        Unknown = 3,
    }
}
