/*
 * Multiselect facet screen for proxy bids. The base class drives selection, and this subclass
 * fetches the facet's items from the bidding service using the tab, session, current facet and
 * applied filters that the filter screen placed in its input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ProxyBidsMultiselectFacetViewModel : GenericMultiSelectFacetViewModel
    {
        public class BidsMultiselectFacetInput : BaseMultiselectFacetInput
        {
            public string SessionId { get; set; }
            public string Tab { get; set; }
            public override string InputType => nameof(BidsMultiselectFacetInput);
        }

        private IBiddingService _biddingService;

        public ProxyBidsMultiselectFacetViewModel(IBiddingService biddingService, IAnalyticsLogger analyticsLogger, BidsMultiselectFacetInput input) : base(analyticsLogger, input)
        {
            _biddingService = biddingService;
        }

        public override string ScreenType => "bids:proxy_bids";

        /// <summary>
        /// Null if Input is not this nested input type, in which case FetchFacetItemsAsync throws.
        /// </summary>
        private BidsMultiselectFacetInput CastInput => Input as BidsMultiselectFacetInput;

        /// <summary>
        /// The applied filters go to the service so the values it returns reflect the filters
        /// already chosen.
        /// </summary>
        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            return await _biddingService.FetchFacetItemsAsync(CastInput.Tab, CastInput.SessionId, CastInput.CurrentFacet, CastInput.AppliedFilters);
        }
    }
}
