/*
 * Same shape as the multi-select input; the radio-button facet view model reads only the first
 * entry of SelectedFacetValues.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public abstract class BaseRadioButtonFacetInput
    {
        public abstract string InputType { get; }
        public string CurrentFacet { get; set; }
        public string PageTitle { get; set; }
        public List<string>? SelectedFacetValues { get; set; }
        public Dictionary<string, List<string>> AppliedFilters { get; set; }
    }
}
