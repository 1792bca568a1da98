namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///
    ///    Represent reserve status
    ///
    ///    0: reserve status is unknown
    ///    1: reserve is not yet met
    ///    2: reserve is approaching target
    ///    3: reserve has been met
    ///
    /// </summary>
    public enum ReserveStatus
    {
        /// <summary>
        /// Unlike most enums here, Unknown is zero, so a default or unset value reads as Unknown.
        /// </summary>
        Unknown = 0,
        NotMet=1,
        ApproachingReserve=2,
        Met=3
    }
}
