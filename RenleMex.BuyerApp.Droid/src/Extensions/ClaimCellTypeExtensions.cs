/*
 * Turns claim task types into what a claim cell shows: status icon, text colour, background
 * colour, overlay drawable and separator colour. It also turns ClaimTaskType message kinds into a
 * leading action drawable. Each switch on ClaimTaskTypeViewModel handles ATG, Info, OnHold and
 * TDR. Any other value falls back to the ATG choice: catatonic text and separator, nobel
 * background, and the ATG icon and overlay. Colours are resolved against the context's theme
 * through ContextCompat or GetColorCompat from ContextExtensions.
 */
using Android.Content;
using Android.Content.Res;
using AndroidX.Core.Content;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Claims;

namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class ClaimCellTypeExtensions
	{
		public static int GetStatusIcon(
			this ClaimCellViewModel.ClaimTaskTypeViewModel self,
			Context context)
		{
			switch (self)
			{
				case ClaimCellViewModel.ClaimTaskTypeViewModel.ATG:
					return Resource.Drawable.claims_atg_icn;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.Info:
					return Resource.Drawable.claims_info_icn;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.OnHold:
					return Resource.Drawable.claims_onhold_icn;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.TDR:
					return Resource.Drawable.claims_tdr_icn;
			}

			return Resource.Drawable.claims_atg_icn;
		}

		/// <summary>
		/// Returns a ColorStateList rather than a single colour, so it can be assigned directly as
		/// a view's text colour.
		/// </summary>
		public static ColorStateList GetTextColor(this ClaimCellViewModel.ClaimTaskTypeViewModel self, Context context)
		{
			switch (self)
			{
				case ClaimCellViewModel.ClaimTaskTypeViewModel.ATG:
					return ContextCompat.GetColorStateList(context, Resource.Color.colorCatatonic);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.Info:
					return ContextCompat.GetColorStateList(context, Resource.Color.colorIndianKhaki);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.TDR:
					return ContextCompat.GetColorStateList(context, Resource.Color.colorCarribeanSea);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.OnHold:
					return ContextCompat.GetColorStateList(context, Resource.Color.colorPoppy);
			}

			return ContextCompat.GetColorStateList(context, Resource.Color.colorCatatonic);
		}

		/// <summary>
		/// Resolves a theme-aware Color through GetColorCompat, for tinting or filling a view
		/// directly.
		/// </summary>
		public static Android.Graphics.Color GetTaskBackgroundColor(
			this ClaimCellViewModel.ClaimTaskTypeViewModel self,
			Context context)
		{
			switch (self)
			{
				case ClaimCellViewModel.ClaimTaskTypeViewModel.ATG:
					return context.GetColorCompat(Resource.Color.colorNobel);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.Info:
					return context.GetColorCompat(Resource.Color.colorVistaWhite);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.OnHold:
					return context.GetColorCompat(Resource.Color.status_backgorund_atg_on_hold);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.TDR:
					return context.GetColorCompat(Resource.Color.colorPinkLace);
			}

			return context.GetColorCompat(Resource.Color.colorNobel);
		}

		/// <summary>
		/// This overload takes no context and returns a drawable resource id for the overlay
		/// instead of a resolved colour. Which one a caller gets depends on whether it passes a
		/// context.
		/// </summary>
		public static int GetTaskBackgroundColor(
			this ClaimCellViewModel.ClaimTaskTypeViewModel self)
		{
			switch (self)
			{
				case ClaimCellViewModel.ClaimTaskTypeViewModel.ATG:
					return Resource.Drawable.atg_claim_overlay_background;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.Info:
					return Resource.Drawable.info_claim_overlay_background;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.OnHold:
					return Resource.Drawable.onhold_claim_overlay_background;
				case ClaimCellViewModel.ClaimTaskTypeViewModel.TDR:
					return Resource.Drawable.tdr_claim_overlay_background;
			}

			return Resource.Drawable.atg_claim_overlay_background;
		}

		/// <summary>
		/// Separator colours match the text colours for ATG, Info and OnHold, but TDR uses
		/// colorOnHold here instead of colorCarribeanSea.
		/// </summary>
		public static Android.Graphics.Color GetSeparatorBackgroundColor(
			this ClaimCellViewModel.ClaimTaskTypeViewModel self,
			Context context)
		{
			switch (self)
			{
				case ClaimCellViewModel.ClaimTaskTypeViewModel.ATG:
					return context.GetColorCompat(Resource.Color.colorCatatonic);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.Info:
					return context.GetColorCompat(Resource.Color.colorIndianKhaki);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.OnHold:
					return context.GetColorCompat(Resource.Color.colorPoppy);
				case ClaimCellViewModel.ClaimTaskTypeViewModel.TDR:
					return context.GetColorCompat(Resource.Color.colorOnHold);
			}

			return context.GetColorCompat(Resource.Color.colorCatatonic);
		}

		/// <summary>
		/// Works on the API's ClaimTaskType rather than the view-model enum. Only the NRC message
		/// kinds get an icon of their own.
		/// </summary>
		public static Android.Graphics.Drawables.Drawable GetActionDrawableStart(
			this ClaimTaskType self,
			Context context)
		{
			switch (self)
			{
				case ClaimTaskType.NRCViewCreatedMessage:
					return context.GetDrawableCompat(Resource.Drawable.ic_eye);
				case ClaimTaskType.NRCOfferAcceptedMessage:
					return context.GetDrawableCompat(Resource.Drawable.ic_handshake);
				// Rejected offers and newly created NRCs share the file icon. Any unmatched task
				// type falls through to the handshake icon, the same as an accepted offer.
				case ClaimTaskType.NRCOfferRejectedMessage:
				case ClaimTaskType.NRCCreatedMessage:
					return context.GetDrawableCompat(Resource.Drawable.ic_file_alt);
			}

			return context.GetDrawableCompat(Resource.Drawable.ic_handshake);
		}
	}
}
