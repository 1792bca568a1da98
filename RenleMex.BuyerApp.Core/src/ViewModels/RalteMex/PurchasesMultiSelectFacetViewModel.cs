/*
 * Loads the options of one purchase facet for a multi-select list, requesting items from
 * IRalteMexService for that facet within the chosen date range and the filters already applied.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesMultiSelectFacetViewModel : GenericMultiSelectFacetViewModel
    {
        public class PurchasesMultiselectFacetInput : BaseMultiselectFacetInput
        {
            /// <summary>
            /// Date range key set by PurchasesFilterViewModel.CreateMultiselectFacetInput and
            /// passed as it is to the service.
            /// </summary>
            public string SelectedDateRange { get; set; }
            public override string InputType => nameof(PurchasesMultiselectFacetInput);
        }

        private IRalteMexService _ralteMexService;

        public PurchasesMultiSelectFacetViewModel(IRalteMexService ralteMexService, IAnalyticsLogger analyticsLogger, PurchasesMultiselectFacetInput input)
            : base(analyticsLogger, input)
        {
            _ralteMexService = ralteMexService;
        }

        public override string ScreenType => "My_purchases";

        private PurchasesMultiselectFacetInput CastInput => Input as PurchasesMultiselectFacetInput;

        /// <summary>
        /// Returns only the Items of the response; the as-cast behind CastInput gives null for any
        /// other input type, and then this call throws.
        /// </summary>
        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            var filters = await _ralteMexService.FetchPurchasesFiltersAsync(Input.CurrentFacet, CastInput.SelectedDateRange, Input.AppliedFilters);
            return filters.Items;
        }
    }
}
