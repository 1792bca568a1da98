/*
 * Holds the prepared cell view models, extra string pairs and title for a single-select facet
 * screen. The constructor stores the references it is given.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class SingleSelectFacetInput
    {
        internal SingleSelectFacetInput()
        {
        }
        internal SingleSelectFacetInput(List<SingleSelectFacetValueCellViewModel> viewModels, IReadOnlyDictionary<string, string> extras, string title)
        {
            ViewModels = viewModels;
            Extras = extras;
            Title = title;
        }

        public List<SingleSelectFacetValueCellViewModel> ViewModels { get; set; }
        public IReadOnlyDictionary<string, string> Extras { get; set; }
        public string Title { get; set; }
    }
}
