/*
 * Maps the API's reserve status onto the shared reserve-status view-model instances.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public static class ReserveStatusViewModelFactory
    {
        public static ReserveStatusViewModel From(ReserveStatus reserveStatus)
        {
            switch (reserveStatus)
            {
                case ReserveStatus.Unknown:
                    return ReserveStatusViewModel.Unknown;
                case ReserveStatus.NotMet:
                    return ReserveStatusViewModel.ReserveNotMet;
                case ReserveStatus.ApproachingReserve:
                    return ReserveStatusViewModel.ApproachingReserve;
                case ReserveStatus.Met:
                    return ReserveStatusViewModel.ReserveMet;
                // Values outside the four named cases fall back to Unknown. For example, a cast
                // value of 99 yields the same instance as ReserveStatus.Unknown.
                default:
                    return ReserveStatusViewModel.Unknown;
            }
        }
    }
}
