/*
 * Lists the options of one purchase facet on a grouped multi-select screen, asking
 * IRalteMexService for items filtered by that facet, the date range and the filters already
 * applied.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesGroupedMultiSelectFacetViewModel : GenericGroupedMultiSelectFacetViewModel
    {
        public class PurchasesGroupedMultiselectFacetInput : BaseGroupedMultiselectFacetInput
        {
            /// <summary>
            /// Key of the date range chosen on the filter screen, copied there from
            /// CurrentDateRange; passed unchanged to the filter request.
            /// </summary>
            public string SelectedDateRange { get; set; }
            public override string InputType => nameof(PurchasesGroupedMultiselectFacetInput);
        }

        private IRalteMexService _ralteMexService;

        public PurchasesGroupedMultiSelectFacetViewModel(IRalteMexService ralteMexService, IAnalyticsLogger analyticsLogger, PurchasesGroupedMultiselectFacetInput input)
            : base(analyticsLogger, input)
        {
            _ralteMexService = ralteMexService;
        }

        public override string ScreenType => "My_purchases";

        private PurchasesGroupedMultiselectFacetInput CastInput => Input as PurchasesGroupedMultiselectFacetInput;

        /// <summary>
        /// CastInput is an as-cast, so an input of another type yields null, and this call throws
        /// before the request is made.
        /// </summary>
        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            var filters = await _ralteMexService.FetchPurchasesFiltersAsync(Input.CurrentFacet, CastInput.SelectedDateRange, Input.AppliedFilters);
            return filters.Items;
        }
    }
}
