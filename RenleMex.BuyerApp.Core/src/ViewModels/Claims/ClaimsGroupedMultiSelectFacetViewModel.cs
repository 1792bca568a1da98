/*
 * Loads the options for one grouped multi-select claim facet. It asks the claims service for that
 * facet's items within the session set by the claims filter screen, and passes the other applied
 * filters along.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims;

public class ClaimsGroupedMultiSelectFacetViewModel : GenericGroupedMultiSelectFacetViewModel
{
    private IClaimsService _claimsService;

    public ClaimsGroupedMultiSelectFacetViewModel(IClaimsService claimsService, IAnalyticsLogger analyticsLogger,
        ClaimsGroupedMultiselectFacetInput input) : base(analyticsLogger, input)
    {
        _claimsService = claimsService;
    }

    public override string ScreenType => "claims";

    private ClaimsGroupedMultiselectFacetInput CastInput =>
        Input as ClaimsGroupedMultiselectFacetInput;

    public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
    {
        // Only the Items list of the response is returned; a null CastInput, from an input of
        // another type, would throw here.
        return (await _claimsService.FetchClaimFiltersAsync(CastInput.SessionId, Input.CurrentFacet,
            Input.AppliedFilters)).Items;
    }

    public class ClaimsGroupedMultiselectFacetInput : BaseGroupedMultiselectFacetInput
    {
        public string SessionId { get; set; }

        public override string InputType => nameof(ClaimsGroupedMultiselectFacetInput);
    }
}
