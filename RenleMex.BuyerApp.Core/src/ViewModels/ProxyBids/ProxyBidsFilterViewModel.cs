/*
 * Builds the proxy bids filter screen. PopulateFilterValues asks the bidding service for the
 * current tab's facets, keeps only the types in KnownFilterTypes, and places them in a single
 * group, each option pre-filled with any values already applied for its key. The three
 * Create*Input overrides package the session, tab, facet and applied filters into inputs for the
 * matching ProxyBids facet view models. Those view models hand the same values back to the bidding
 * service when they fetch their items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids
{
    public class ProxyBidsFilterViewModel : GenericSortFilterViewModel
    {
        /// <summary>
        /// Adds the session and tab that every facet input created below copies, and turns on the
        /// total count display.
        /// </summary>
        public class BidsFiltersInput : BaseFilterInput
        {
            public string SessionId { get; set; }
            public string CurrentTab { get; set; }
            public override string InputType => nameof(BidsFiltersInput);
            public override bool ShouldDisplayTotalCount => true;
        }

        private IBiddingService _biddingService;

        public ProxyBidsFilterViewModel(IBiddingService biddingService, BidsFiltersInput input, IAnalyticsLogger analyticsLogger) : base(input, analyticsLogger)
        {
            _biddingService = biddingService;
        }

        protected override string ScreenType => "bids:proxy_bids";
        /// <summary>
        /// The as-cast yields null if Input is another type, and every CastInput member access
        /// would then throw.
        /// </summary>
        protected BidsFiltersInput CastInput => Input as BidsFiltersInput;

        /// <summary>
        /// Each Create*Input override assigns the lists and dictionary it receives by reference, so
        /// the facet screen shares them with this screen.
        /// </summary>
        public override BaseMultiselectFacetInput CreateMultiselectFacetInput(string facet, string pageTitle, List<string> selectedFacetValues, Dictionary<string, List<string>> appliedFilters)
        {
            var newInput = new ProxyBidsMultiselectFacetViewModel.BidsMultiselectFacetInput
            {
                SessionId = CastInput.SessionId,
                Tab = CastInput.CurrentTab,
                CurrentFacet = facet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = appliedFilters
            };
            return newInput;
        }

        public override BaseRadioButtonFacetInput CreateRadioButtonFacetInput(string facet, string pageTitle, List<string> selectedFacetValues, Dictionary<string, List<string>> appliedFilters)
        {
            var newInput = new ProxyBidsRadioButtonFacetViewModel.BidsRadioButtonFacetInput
            {
                SessionId = CastInput.SessionId,
                Tab = CastInput.CurrentTab,
                CurrentFacet = facet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = appliedFilters
            };
            return newInput;
        }

        public override BaseGroupedMultiselectFacetInput CreateGroupedMultiselectFacetInput(string facet, string pageTitle, List<string> selectedFacetValues, Dictionary<string, List<string>> appliedFilters)
        {
            var newInput = new ProxyBidsGroupedMultiselectFacetViewModel.BidsMultiselectFacetInput
            {
                SessionId = CastInput.SessionId,
                Tab = CastInput.CurrentTab,
                CurrentFacet = facet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = appliedFilters
            };
            return newInput;
        }

        public override async Task PopulateFilterValues()
        {
            // Facets whose type is not in KnownFilterTypes are dropped before anything is built.
            var facets = (await _biddingService.FetchBidsFacetsAsync(CastInput.CurrentTab)).Where(it => KnownFilterTypes.Contains(it.Type)).ToList();
            if (facets.Any())
            {
                var filterGroup = new ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>(new GenericFacetGroupViewModel(AppResources.FilterByTitle));
                facets.ForEach(it =>
                {
                    // Passes null when no filter is applied for this facet's key, otherwise the
                    // values already applied.
                    var facetOptionViewModel = new GenericFacetOptionViewModel(it, AppliedFilters.TryGetValue(it.Key, out var filterValues) ? filterValues : null);
                    filterGroup.Add(facetOptionViewModel);
                });

                FacetViewModels.Add(filterGroup);
                // NoContent is chosen when no known facets remain, even if the service returned
                // other facet types.
                ViewState.CurrentState = Views.ViewState.State.Content;
            }
            else
            {
                ViewState.CurrentState = Views.ViewState.State.NoContent;
            }
        }
    }
}
