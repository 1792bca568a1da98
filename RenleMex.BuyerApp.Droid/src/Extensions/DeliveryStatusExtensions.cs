/*
 * Styles the footer of a delivery vehicle cell by delivery status with a background drawable and a
 * colour resource for its bold text. Statuses fall into groups that share a look. Available,
 * Failed, Issue, UkBuyerCollection and UkGoRoute use the allocated background with
 * colorOnNotInterested. Unallocated and TakenAway use the unallocated background with
 * colorScorpion. Booked and Loaded use the loaded background with colorSilver, and InTransit has
 * its own background with colorWarmBlack.
 */
using Android.Graphics.Drawables;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class DeliveryStatusExtensions
	{
		/// <summary>
		/// Backgrounds are resolved against the context's theme through GetDrawableCompat, so each
		/// call returns a drawable loaded from that context's resources. A status with no case
		/// returns null.
		/// </summary>
		public static Drawable GetFooterBackground(this DeliveryVehicleCellViewModel.DeliveryStatusViewModel self, Android.Content.Context context)
		{
			return self switch
			{
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Unallocated => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_unallocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Available => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_allocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Failed => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_allocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Booked => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_loaded_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Issue => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_allocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.UkBuyerCollection => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_allocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.UkGoRoute => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_allocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.TakenAway => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_unallocated_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.InTransit => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_intransit_background),
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Loaded => context.GetDrawableCompat(Resource.Drawable.sat_deliveries_status_loaded_background),
				_ => default
			};
		}

		/// <summary>
		/// Returns a colour resource id, not a colour, so the caller still has to resolve it
		/// against a context, for example with GetColorCompat.
		/// </summary>
		public static int GetFooterBoldTextColor(this DeliveryVehicleCellViewModel.DeliveryStatusViewModel self)
		{
			return self switch
			{
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Unallocated => Resource.Color.colorScorpion,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Available => Resource.Color.colorOnNotInterested,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Failed => Resource.Color.colorOnNotInterested,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Booked => Resource.Color.colorSilver,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Issue => Resource.Color.colorOnNotInterested,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.UkBuyerCollection => Resource.Color.colorOnNotInterested,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.UkGoRoute => Resource.Color.colorOnNotInterested,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.TakenAway => Resource.Color.colorScorpion,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.InTransit => Resource.Color.colorWarmBlack,
				DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Loaded => Resource.Color.colorSilver,
				_ => Resource.Color.colorWarmBlack
			};
		}
	}
}
