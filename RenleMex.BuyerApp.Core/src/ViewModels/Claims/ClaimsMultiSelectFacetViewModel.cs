/*
 * Loads the options for one multi-select claim facet with the same claims service query as the
 * grouped and radio-button variants: session id, current facet and applied filters go in, and the
 * response's Items come out.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims;

public class ClaimsMultiSelectFacetViewModel : GenericMultiSelectFacetViewModel
{
    private IClaimsService _claimsService;

    public ClaimsMultiSelectFacetViewModel(IClaimsService claimsService, IAnalyticsLogger analyticsLogger,
        ClaimsMultiselectFacetInput input) : base(analyticsLogger, input)
    {
        _claimsService = claimsService;
    }

    public override string ScreenType => "claims";

    /// <summary>
    /// The as-cast yields null for any other input type, which makes the SessionId read in
    /// FetchFacetItemsAsync throw.
    /// </summary>
    private ClaimsMultiselectFacetInput CastInput =>
        Input as ClaimsMultiselectFacetInput;

    public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
    {
        return (await _claimsService.FetchClaimFiltersAsync(CastInput.SessionId, Input.CurrentFacet,
            Input.AppliedFilters)).Items;
    }

    public class ClaimsMultiselectFacetInput : BaseMultiselectFacetInput
    {
        public string SessionId { get; set; }

        public override string InputType => nameof(ClaimsMultiselectFacetInput);
    }
}
