/*
 * Abstract parameter bag handed to a grouped multi-select facet screen: the facet being edited,
 * its title, the values already chosen and all applied filters.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public abstract class BaseGroupedMultiselectFacetInput
    {
        public abstract string InputType { get; }
        
        public string CurrentFacet { get; set; }
        
        public string PageTitle { get; set; }
        
        public List<string> SelectedFacetValues { get; set; }
        
        public Dictionary<string, List<string>> AppliedFilters { get; set; }
    }
}
