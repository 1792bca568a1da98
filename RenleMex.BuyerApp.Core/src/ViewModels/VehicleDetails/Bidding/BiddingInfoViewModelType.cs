/*
 * Kinds of bidding info panel, from buy-now and bid-now options through confirmations to live sale
 * and invoice links.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;

public enum BiddingInfoViewModelType
{
	BuyNow,
	BidNowBuyNow,
	BidNow,
	BuyNowConfirmation,
	BidNowConfirmation,
	BuyNowWon,
	BiddingUpgrade,
	EnterLiveSale,
	ViewInvoice,
	BidConfirmation
}
