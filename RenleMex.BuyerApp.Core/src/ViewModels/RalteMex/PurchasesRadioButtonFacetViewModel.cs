/*
 * Provides the single-choice list for one purchase facet, fetching its items from IRalteMexService
 * for that facet, the selected date range and the applied filters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesRadioButtonFacetViewModel : GenericRadioButtonViewModel
    {
        public class PurchasesRadioButtonFacetInput : BaseRadioButtonFacetInput
        {
            /// <summary>
            /// Set from CurrentDateRange by PurchasesFilterViewModel.CreateRadioButtonFacetInput
            /// and passed through to the filter request.
            /// </summary>
            public string SelectedDateRange { get; set; }
            public override string InputType => nameof(PurchasesRadioButtonFacetInput);
        }

        private IRalteMexService ralteMexService;

        public PurchasesRadioButtonFacetViewModel(IRalteMexService ralteMexService, IAnalyticsLogger analyticsLogger, PurchasesRadioButtonFacetInput input)
            : base(analyticsLogger, input)
        {
            this.ralteMexService = ralteMexService;
        }

        /// <summary>
        /// Same screen type as the other purchase filter screens.
        /// </summary>
        public override string ScreenType => "My_purchases";

        private PurchasesRadioButtonFacetInput CastInput => Input as PurchasesRadioButtonFacetInput;

        /// <summary>
        /// Reads the date range through the as-cast CastInput, which is null for other input types;
        /// only the response's Items are returned.
        /// </summary>
        public override async Task<IList<FacetItem>> FetchFacetItemsAsync()
        {
            var filters = await ralteMexService.FetchPurchasesFiltersAsync(Input.CurrentFacet, CastInput.SelectedDateRange, Input.AppliedFilters);
            return filters.Items;
        }
    }
}
