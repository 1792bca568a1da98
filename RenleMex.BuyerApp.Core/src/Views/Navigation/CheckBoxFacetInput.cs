/*
 * Carries a facet, the label to show for it and the current search query to a check-box facet
 * screen.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class CheckBoxFacetInput
    {
        internal CheckBoxFacetInput()
        {
        }

        internal CheckBoxFacetInput(Facet facet, string displayName, SearchQuery searchQuery)
        {
            Facet = facet;
            // A null, empty or whitespace display name falls back to the facet's own label. Facet
            // must not be null, since its Label and Key are read here.
            Name = string.IsNullOrWhiteSpace(displayName) ? facet.Label : displayName;
            Key = facet.Key;
            SearchQuery = searchQuery;
        }

        public SearchQuery SearchQuery { get; set; }

        public string Name { get; set; }

        public string Key { get; set; }

        public Facet Facet { get; set; }
    }
}
