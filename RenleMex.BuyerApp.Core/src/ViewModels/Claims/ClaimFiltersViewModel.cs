/*
 * Builds the claims filter screen. It loads claim facets from the claims service, keeps only the
 * types the base class lists in KnownFilterTypes, and shows them as one group, or switches to an
 * empty state when none remain. When a facet is opened, the factory overrides wrap the facet name,
 * title, current selection and all applied filters in claim-specific inputs. They also copy the
 * session id from this screen's input, so the facet pages can query the same session.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Views;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims;

public class ClaimFiltersViewModel : GenericSortFilterViewModel
{
    private IClaimsService _claimsService;

    public ClaimFiltersViewModel(IClaimsService claimsService, ClaimFiltersInput input,
        IAnalyticsLogger analyticsLogger)
        : base(input, analyticsLogger)
    {
        _claimsService = claimsService;
    }

    protected override string ScreenType => "claims";

    /// <summary>
    /// The as-cast gives null when Input is some other type, and the SessionId reads in the factory
    /// methods would then throw a NullReferenceException.
    /// </summary>
    private ClaimFiltersInput CastInput => Input as ClaimFiltersInput;

    public override BaseMultiselectFacetInput CreateMultiselectFacetInput(string currentFacet, string pageTitle, List<string> selectedFacetValues,
        Dictionary<string, List<string>> appliedFilters)
    {
        // All three factory methods pass on the same session id and fields; only the type of input
        // returned differs.
        return new ClaimsMultiSelectFacetViewModel.ClaimsMultiselectFacetInput
        {
            SessionId = CastInput.SessionId,
            CurrentFacet = currentFacet,
            PageTitle = pageTitle,
            SelectedFacetValues = selectedFacetValues,
            AppliedFilters = appliedFilters
        };
    }

    public override BaseRadioButtonFacetInput CreateRadioButtonFacetInput(string currentFacet, string pageTitle, List<string> selectedFacetValues,
        Dictionary<string, List<string>> appliedFilters)
    {
        return new ClaimsRadioButtonFacetViewModel.ClaimsRadioButtonFacetInput
        {
            SessionId = CastInput.SessionId,
            CurrentFacet = currentFacet,
            PageTitle = pageTitle,
            SelectedFacetValues = selectedFacetValues,
            AppliedFilters = appliedFilters
        };
    }

    public override BaseGroupedMultiselectFacetInput CreateGroupedMultiselectFacetInput(string currentFacet, string pageTitle,
        List<string> selectedFacetValues,
        Dictionary<string, List<string>> appliedFilters)
    {
        return new ClaimsGroupedMultiSelectFacetViewModel.ClaimsGroupedMultiselectFacetInput
        {
            SessionId = CastInput.SessionId,
            CurrentFacet = currentFacet,
            PageTitle = pageTitle,
            SelectedFacetValues = selectedFacetValues,
            AppliedFilters = appliedFilters
        };
    }

    public override async Task PopulateFilterValues()
    {
        var facetResponse = await _claimsService.FetchClaimFacetsAsync();
        // Facets whose Type is not in KnownFilterTypes are dropped. If the service returns three
        // facets and two have known types, the group gets two options.
        var supportedFacets = facetResponse.Facets.Where(it => KnownFilterTypes.Contains(it.Type)).ToList();

        if (supportedFacets.Any())
        {
            var genericFacetGroupViewModel = new GenericFacetGroupViewModel(AppResources.FilterByTitle);
            var filterGroup = new ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>(
                genericFacetGroupViewModel);

            supportedFacets.ForEach(it =>
            {
                var viewModel = new GenericFacetOptionViewModel(it,
                    AppliedFilters.TryGetValue(it.Key, out var value) ? value : null);
                filterGroup.Add(viewModel);
            });

            FacetViewModels.Add(filterGroup);

            // An exception from the fetch is not caught here, so it leaves the view state
            // unchanged.
            ViewState.CurrentState = ViewState.State.Content;
        }
        else
        {
            ViewState.CurrentState = ViewState.State.NoContent;
        }
    }

    /// <summary>
    /// Carries the session id that the factory methods copy into each facet input;
    /// ShouldDisplayTotalCount is fixed at true for claims.
    /// </summary>
    public class ClaimFiltersInput : BaseFilterInput
    {
        public string SessionId { get; set; }

        public override string InputType => nameof(ClaimFiltersInput);
        public override bool ShouldDisplayTotalCount => true;
    }
}
