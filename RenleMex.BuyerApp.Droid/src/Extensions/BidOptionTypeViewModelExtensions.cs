/*
 * Maps a bid option type to its drawable resource id. MarketingInfo and Bids each get their own
 * icon, while None and any other value return -1, which is not a resource id.
 */
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class BidOptionTypeViewModelExtensions
	{
		public static int GetImageResource(this BidsMenuOptionCellViewModel.BidOptionTypeViewModel self)
		{
			return self switch
			{
				BidsMenuOptionCellViewModel.BidOptionTypeViewModel.MarketingInfo => Resource.Drawable.custombidsplus_icn,
				BidsMenuOptionCellViewModel.BidOptionTypeViewModel.Bids => Resource.Drawable.custombids_icn,
				BidsMenuOptionCellViewModel.BidOptionTypeViewModel.None => -1,
				_ => -1,
			};
		}
	}
}
