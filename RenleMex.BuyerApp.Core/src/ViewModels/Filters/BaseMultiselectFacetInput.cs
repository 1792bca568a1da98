/*
 * Carries what a multi-select facet screen opens with: facet name, page title, preselected values
 * and applied filters, plus a subclass-defined InputType.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public abstract class BaseMultiselectFacetInput
    {
        public abstract string InputType { get; }
        public string CurrentFacet { get; set; }
        public string PageTitle { get; set; }
        public List<string>? SelectedFacetValues { get; set; }
        public Dictionary<string, List<string>> AppliedFilters { get; set; }
    }
}
