/*
 * Each bidding info view model reports its BiddingInfoViewModelType.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;

public interface IBiddingInfoViewModel
{
	BiddingInfoViewModelType Type { get; }
}
