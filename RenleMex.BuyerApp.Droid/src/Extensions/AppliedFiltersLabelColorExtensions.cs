/*
 * Maps the applied-filters label state from the faceted search view model to a text color resolved
 * through the given Android context, so the label can look different while loading or on error.
 */
using Android.Content;
using Android.Graphics;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using static RenleMex.BuyerApp.Core.ViewModels.Search.FacetedSearchViewModel;
namespace RenleMex.BuyerApp.Droid.Extensions
{
	public static class AppliedFiltersLabelColorExtensions
	{
        /// <summary>
        /// Any value not matched above falls back to the same color as Normal.
        /// </summary>
        public static Color GetTextColor(this AppliedFiltersLabelColorState colorState, Context context) => colorState switch
        {
            AppliedFiltersLabelColorState.Normal => context.GetColorCompat(Resource.Color.searchFilterLabel),
            AppliedFiltersLabelColorState.Loading => context.GetColorCompat(Resource.Color.filterDisabledLabelColor),
            AppliedFiltersLabelColorState.Error => context.GetColorCompat(Resource.Color.specialOffersSelectedStateColor),
            _ => context.GetColorCompat(Resource.Color.searchFilterLabel),
        };
    }
}
