/*
 * Supplies a radio-button filter whose choices come straight from the input's FacetValues, with no
 * remote call. The analytics logger and the input go to the base class, and the facet list is
 * rebuilt from ParsedInput on each FetchFacetItemsAsync call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    public class ProvisionalBidsFilterViewModel : GenericRadioButtonViewModel
    {
        public ProvisionalBidsFilterViewModel(IAnalyticsLogger analyticsLogger,
            ProvisionalBidsFilterViewModelInput input) : base(analyticsLogger, input)
        {
        }

        public override string ScreenType => "bids:provisional_bids";

        private ProvisionalBidsFilterViewModelInput ParsedInput => Input as ProvisionalBidsFilterViewModelInput;

        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            // Each value becomes its own FacetItem keyed by its Description, so three values give
            // three single-entry items; the returned task is already complete.
            return await Task.FromResult(ParsedInput.FacetValues.Select(type => new FacetItem
            {
                Key = type.Description,
                Items = new List<FacetItemValue> { type }
            }).ToList());
        }
    }
}
