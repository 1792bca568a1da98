/*
 * Backs two purchase-filter screens. The constructor taking PurchasesFilterInput serves the
 * generic sort and filter screen. There, PopulateFilterValues loads purchase facets from the
 * service, and the Create*Input methods build inputs for the per-facet screens, each carrying the
 * current date range. The constructor taking Input serves the date-range bottom sheet: it builds
 * one group of range rows, keeps at most one row selected on tap, and Done returns the selected
 * key through its own NavigationService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesFilterViewModel : GenericSortFilterViewModel
    {
        public class PurchasesFilterInput : BaseFilterInput
        {
            public override string InputType => nameof(PurchasesFilterInput);

            public override bool ShouldDisplayTotalCount => false;
        }

        /// <summary>
        /// Input of the date-range bottom sheet (PurchasesFilterFragment): the ranges offered and
        /// the key of the selected one.
        /// </summary>
        public class Input
        {
            public List<Facet> DateRanges { get; set; }

            public string SelectedDateRangeKey { get; set; }
        }

        /// <summary>
        /// Host of the date-range bottom sheet; Done hands it the key of the selected range.
        /// </summary>
        public new interface INavigationService
        {
            void DismissScreenWithSelection(string dateRange);
        }

        private IRalteMexService _ralteMexService;
        protected override string ScreenType => "My_purchases";

        public PurchasesFilterViewModel(IRalteMexService ralteMexService, PurchasesFilterInput input, IAnalyticsLogger analyticsLogger)
            : base(input, analyticsLogger)
        {
            _ralteMexService = ralteMexService;
        }

        /// <summary>
        /// The bottom sheet lists the date ranges in one group; tapping a range selects it alone.
        /// </summary>
        public PurchasesFilterViewModel(IRalteMexService ralteMexService, Input input, IAnalyticsLogger analyticsLogger)
            : this(ralteMexService, new PurchasesFilterInput { DateRanges = input.DateRanges, SelectedDateRangeKey = input.SelectedDateRangeKey }, analyticsLogger)
        {
            var dateRanges = new ObservableGroupCollection<PurchasesFilterGroupViewModel, PurchasesFilterCellViewModel>(
                new PurchasesFilterGroupViewModel { Name = AppResources.DateRangeButtonTitle });
            // A row is marked selected where the facet key equals SelectedDateRangeKey; a null
            // DateRanges leaves the group empty, and an unmatched key leaves no row selected.
            input.DateRanges?.ForEach(it => dateRanges.Add(new PurchasesFilterCellViewModel(it) { IsSelected = it.Key == input.SelectedDateRangeKey }));
            Facets.Add(dateRanges);

            // Sets every row's flag by reference comparison with the tapped row, so with three
            // rows, tapping the second gives false, true, false; tapping the selected row again
            // keeps it selected.
            FilterTappedCommand = new RelayCommand<PurchasesFilterCellViewModel>(tapped => dateRanges.ToList().ForEach(it => it.IsSelected = it == tapped));
            // Hands back the Value of the first selected row, or null when none is selected;
            // nothing happens if NavigationService is unset.
            DoneCommand = new RelayCommand(() => NavigationService?.DismissScreenWithSelection(dateRanges.FirstOrDefault(it => it.IsSelected)?.Value));
        }

        /// <summary>
        /// Hides the base NavigationService behind the bottom-sheet contract; assigning this
        /// property does not set the base one, and code typed as the base class sees the base
        /// property.
        /// </summary>
        public new INavigationService NavigationService { get; set; }

        /// <summary>
        /// Only the bottom-sheet constructor fills this; on the filter screen it stays empty, and
        /// the base FacetViewModels holds the groups.
        /// </summary>
        public ObservableCollection<ObservableGroupCollection<PurchasesFilterGroupViewModel, PurchasesFilterCellViewModel>> Facets { get; } = new();

        public string DoneButtonText => AppResources.Done;

        public RelayCommand<PurchasesFilterCellViewModel> FilterTappedCommand { get; }

        public RelayCommand DoneCommand { get; }

        private PurchasesFilterInput CastInput => base.Input as PurchasesFilterInput;

        /// <summary>
        /// Each of the three Create methods puts the key of the current date range on the facet
        /// input, so the facet screen passes that same range to FetchPurchasesFiltersAsync together
        /// with the applied filters.
        /// </summary>
        public override BaseGroupedMultiselectFacetInput CreateGroupedMultiselectFacetInput(string currentFacet, string pageTitle, List<string> selectedFacetValues, Dictionary<string, List<string>> addedFilters)
        {
            return new PurchasesGroupedMultiSelectFacetViewModel.PurchasesGroupedMultiselectFacetInput
            {
                SelectedDateRange = CurrentDateRange.Key,
                CurrentFacet = currentFacet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = addedFilters
            };
        }

        public override BaseMultiselectFacetInput CreateMultiselectFacetInput(string currentFacet, string pageTitle, List<string> selectedFacetValues,
            Dictionary<string, List<string>> addedFilters)
        {
            return new PurchasesMultiSelectFacetViewModel.PurchasesMultiselectFacetInput
            {
                SelectedDateRange = CurrentDateRange.Key,
                CurrentFacet = currentFacet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = addedFilters
            };
        }

        public override BaseRadioButtonFacetInput CreateRadioButtonFacetInput(string currentFacet, string pageTitle, List<string> selectedFacetValues, Dictionary<string, List<string>> addedFilters)
        {
            return new PurchasesRadioButtonFacetViewModel.PurchasesRadioButtonFacetInput
            {
                SelectedDateRange = CurrentDateRange.Key,
                CurrentFacet = currentFacet,
                PageTitle = pageTitle,
                SelectedFacetValues = selectedFacetValues,
                AppliedFilters = addedFilters
            };
        }

        /// <summary>
        /// Fetches purchase facets, keeps only the types listed in KnownFilterTypes and builds one
        /// group titled with the filter-by caption. Each option is preselected from AppliedFilters
        /// under its key, or gets null when nothing is applied.
        /// </summary>
        public override async Task PopulateFilterValues()
        {
            var facetList = (await _ralteMexService.FetchPurchasesFacetsAsync()).Facets
                .Where(it => KnownFilterTypes.Contains(it.Type))
                .ToList();

            // With no known facets, the view switches to the no-content state instead of showing
            // an empty group.
            if (facetList.Any())
            {
                var genericFacetGroupViewModel = new GenericFacetGroupViewModel(AppResources.FilterByTitle);

                var filterGroup = new ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>(genericFacetGroupViewModel);

                facetList.ForEach(it =>
                {
                    filterGroup.Add(new GenericFacetOptionViewModel(it,
                        AppliedFilters.TryGetValue(it.Key, out var selectedOptions) ? selectedOptions : null));
                });

                FacetViewModels.Add(filterGroup);

                ViewState.CurrentState = Views.ViewState.State.Content;
            }
            else
            {
                ViewState.CurrentState = Views.ViewState.State.NoContent;
            }
        }
    }
}
