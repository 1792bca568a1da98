/*
 * Loads the options for a single-choice claim facet from the claims service, scoped by the session
 * id that the claims filter screen copies into its input.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims;

public class ClaimsRadioButtonFacetViewModel : GenericRadioButtonViewModel
{
    private IClaimsService _claimsService;

    public ClaimsRadioButtonFacetViewModel(IClaimsService claimsService, IAnalyticsLogger analyticsLogger,
        ClaimsRadioButtonFacetInput input) : base(analyticsLogger, input)
    {
        _claimsService = claimsService;
    }

    public override string ScreenType => "claims";

    private ClaimsRadioButtonFacetInput CastInput => Input as ClaimsRadioButtonFacetInput;

    public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
    {
        // AppliedFilters is sent along with the current facet, so the service receives the other
        // active selections; only Items from the response reaches the base class.
        return (await _claimsService
            .FetchClaimFiltersAsync(CastInput.SessionId, Input.CurrentFacet, Input.AppliedFilters)).Items;
    }

    public class ClaimsRadioButtonFacetInput : BaseRadioButtonFacetInput
    {
        public string SessionId { get; set; }

        public override string InputType => nameof(ClaimsRadioButtonFacetInput);
    }
}
