/*
 * Maps a claim task group type to its status icon resource id. Info and TDR use the selected
 * information tab drawable and the black warning triangle instead of the claim-cell icons. Any
 * unmatched value falls back to the ATG icon.
 */
using Android.Content;
using RenleMex.BuyerApp.Core.ViewModels.Claims;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class ClaimTaskGroupTypeExtensions
	{
		public static int GetStatusIcon(
			this ClaimTaskGroupViewModel.ClaimTaskGroupTypeViewModel self,
			Context context)
		{
			switch (self)
			{
				case ClaimTaskGroupViewModel.ClaimTaskGroupTypeViewModel.ATG:
					return Resource.Drawable.claims_atg_icn;
				case ClaimTaskGroupViewModel.ClaimTaskGroupTypeViewModel.Info:
					return Resource.Drawable.claims_tab_information_selected;
				case ClaimTaskGroupViewModel.ClaimTaskGroupTypeViewModel.OnHold:
					return Resource.Drawable.claims_onhold_icn;
				case ClaimTaskGroupViewModel.ClaimTaskGroupTypeViewModel.TDR:
					return Resource.Drawable.icon_warning_triangular_black;
			}

			return Resource.Drawable.claims_atg_icn;
		}
	}
}
