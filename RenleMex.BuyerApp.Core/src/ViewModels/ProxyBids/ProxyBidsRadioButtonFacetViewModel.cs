/*
 * Radio button facet screen for proxy bids. The base class handles single selection, and this
 * subclass fetches the facet's items from the bidding service using the tab, session, current
 * facet and applied filters that the filter screen placed in its input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ProxyBidsRadioButtonFacetViewModel : GenericRadioButtonViewModel
    {
        public class BidsRadioButtonFacetInput : BaseRadioButtonFacetInput
        {
            public string SessionId { get; set; }
            public string Tab { get; set; }
            public override string InputType => nameof(BidsRadioButtonFacetInput);
        }

        private IBiddingService _biddingService;

        public ProxyBidsRadioButtonFacetViewModel(IBiddingService biddingService, IAnalyticsLogger analyticsLogger, BidsRadioButtonFacetInput input) : base(analyticsLogger, input)
        {
            _biddingService = biddingService;
        }

        public override string ScreenType => "bids:proxy_bids";

        /// <summary>
        /// Null if Input is not this nested input type, in which case FetchFacetItemsAsync throws.
        /// </summary>
        private BidsRadioButtonFacetInput CastInput => Input as BidsRadioButtonFacetInput;

        /// <summary>
        /// Makes the same service call as the multiselect variants; only the selection style
        /// differs, and the base class handles that.
        /// </summary>
        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            return await _biddingService.FetchFacetItemsAsync(CastInput.Tab, CastInput.SessionId, CastInput.CurrentFacet, CastInput.AppliedFilters);
        }
    }
}
