namespace RenleMex.BuyerApp.Core.Extensions
{
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.Resx;

    /// <summary>
    /// The facet extensions
    /// </summary>
    public static class FacetExtensions
    {
        /// <summary>
        /// Converts the specified facet name to new facet name to display on filters.
        /// </summary>
        /// <param name="facet">The facet.</param>
        /// <returns>The new facet name.</returns>
        public static string GetNewFacetName(this Facet facet)
        {
            // Only Boolean facets can be renamed. All other facet types keep their name, which the
            // caller sees as null.
            if (facet.Type == FacetValuesType.CheckBox)
            {
                // The key must match exactly, including case.
                return facet.Key == "HasBatteryHealthReport" ? AppResources.BatteryGradeFilterName : null;
            }

            return null;
        }
    }
}
