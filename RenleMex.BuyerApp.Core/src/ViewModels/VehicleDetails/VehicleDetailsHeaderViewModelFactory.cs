/*
 * Picks one of the shared VehicleDetailsHeaderViewModel values for a lot. A buy-now price takes
 * priority over the timeline status.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public static class VehicleDetailsHeaderViewModelFactory
	{
		#region Constants

		/// <summary>
		/// This is compared as an exact string, so null, an empty string or "£0.00" all count as a
		/// buy-now price.
		/// </summary>
		private const string NoBuyNowPrice = "£0";

		#endregion

		#region Public

		public static VehicleDetailsHeaderViewModel CreateFromInventorySummary(InventorySummary inventorySummary)
		{
			// Note the lack of a LotSummary.TimelineType, because we don't know what sort of display
			// we need to make when displaying LotSummary.LotStatus.

			if (inventorySummary.LotSummary.BuyNowPrice != NoBuyNowPrice)
			{
				return VehicleDetailsHeaderViewModel.BuyNow;
			}

			// Any status not matched here, including new enum members, falls through to Unknown.
			switch (inventorySummary.LotSummary.LotStatus)
			{
				case TimelineLotStatus.Near:
					return VehicleDetailsHeaderViewModel.TimelineNow;

				case TimelineLotStatus.Next:
					return VehicleDetailsHeaderViewModel.TimelineNear;

				case TimelineLotStatus.Future:
					return VehicleDetailsHeaderViewModel.TimelineFar;

				default:
					return VehicleDetailsHeaderViewModel.Unknown;
			}
		}

		/// <summary>
		/// Search results carry no lot status, so anything without a buy-now price is Unknown. Here
		/// any non-empty price, even "£0", yields BuyNow.
		/// </summary>
		internal static VehicleDetailsHeaderViewModel CreateFromSearchResultItem(SearchResultsItem searchResultsItem)
		{
			if (!string.IsNullOrEmpty(searchResultsItem.BuyNowPrice))
			{
				return VehicleDetailsHeaderViewModel.BuyNow;
			}

			return VehicleDetailsHeaderViewModel.Unknown;
		}

		#endregion
	}
}
