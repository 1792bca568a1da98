/*
 * Bottom text colour of the sliding control: default or highest-bidder styling.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale;

public enum SlidingControlBottomTextColor
{
	Default,
	HighestBidder
}
