/*
 * Builds and drives a sort-and-filter screen from a supplied input, whose date ranges and sort
 * options become selectable cell groups, one chosen in each. The applied-filter dictionary is the
 * shared state: facet screens reached by tapping an option report back through the public
 * OnFiltersApplied, clearing empties it, and applying hands it with the chosen sort and date-range
 * keys to the navigation service. Subclasses fill in the facet groups in PopulateFilterValues and
 * build the inputs for each facet screen. GetCurrentState and SetupWithState snapshot and restore
 * selections, and each user action also records an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    /// <summary>
    /// Base for the per-screen filter view models; a subclass supplies ScreenType for analytics
    /// names, loads facets, and creates the input object for each kind of facet screen.
    /// </summary>
    public abstract class GenericSortFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Event and metadata keys sent to the analytics logger by the submit and reset logging
        /// methods.
        /// </summary>
        private const string FilterSubmit = "filter_submit";
        private const string FilterReset = "filter_reset";
        private const string AllFacets = "all_facets";
        private const string AllValues = "all_values";
        private const string SortByKey = "sort_by";
        private const string DateRangeKey = "date_filter";

        private IAnalyticsLogger _analyticsLogger;
        private BaseFilterInput _input;

        private int _vehiclesCount;
        private bool _hasAppliedFilters;
        /// <summary>
        /// Facet key mapped to its selected values; when the input has a dictionary this is the
        /// same instance, so in-place changes show through Input as well.
        /// </summary>
        private Dictionary<string, List<string>> _appliedFilters;
        private GenericSortOptionCellViewModel _currentSortOption;
        private GenericExtraOptionCellViewModel _selectedDateRange;
        
        protected abstract string ScreenType { get; }
        public abstract Task PopulateFilterValues();
        public abstract BaseMultiselectFacetInput CreateMultiselectFacetInput(string key, string label, List<string> selectedFacetValues,
            Dictionary<string, List<string>> currentFilters);
        public abstract BaseRadioButtonFacetInput CreateRadioButtonFacetInput(string key, string label, List<string> selectedFacetValues,
            Dictionary<string, List<string>> currentFilters);
        public abstract BaseGroupedMultiselectFacetInput CreateGroupedMultiselectFacetInput(string key, string label,
            List<string> selectedFacetValues, Dictionary<string, List<string>> currentFilters);

        public GenericSortFilterViewModel(BaseFilterInput input, IAnalyticsLogger analyticsLogger)
        {
            ViewState = new ViewState();
            FacetViewModels = new WeakObservableCollection<ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>>();
            KnownFilterTypes = new List<FacetValuesType>
            {
                FacetValuesType.MultiSelectList,
                FacetValuesType.GroupedMultiSelectList,
                FacetValuesType.RadioButton
            };

            var filterInput = input;
            _analyticsLogger = analyticsLogger;
            _input = filterInput;
            
            // The lifted comparison means a null dictionary gives null != 0, which is true, so
            // only a non-null empty dictionary starts with the flag false.
            HasAppliedFilters = _input.AppliedFilters?.Count != 0;

            // The date-range group is added before the sort group, so when both exist
            // FacetViewModels holds them in that order, ahead of any groups added later by
            // PopulateFilterValues.
            if (_input.DateRanges?.Any() == true)
            {
                var dateRangeGroup = new ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>(
                    new GenericFacetGroupViewModel(AppResources.DateRangeButtonTitle));
                _input.DateRanges.ForEach(it =>
                {
                    var viewModel = new GenericExtraOptionCellViewModel(it);
                    dateRangeGroup.Add(viewModel);
                });

                var selectedDateRange = dateRangeGroup
                    .FirstOrDefault(it => (it as GenericExtraOptionCellViewModel).Key == filterInput.SelectedDateRangeKey);
                // Falls back to the first range when no key matches; for example, ranges with keys
                // a and b and a selected key of c leave a selected.
                _selectedDateRange = selectedDateRange as GenericExtraOptionCellViewModel ?? dateRangeGroup[0] as GenericExtraOptionCellViewModel;
                _selectedDateRange.IsSelected = true;
                
                FacetViewModels.Add(dateRangeGroup);
            }

            if (_input.SortOptions?.Any() == true)
            {
                var sortGroup = new ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>(
                    new GenericFacetGroupViewModel(AppResources.SortByGroupTitle));
                _input.SortOptions.ForEach(it =>
                    {
                        var viewModel = new GenericSortOptionCellViewModel(it);
                        sortGroup.Add(viewModel);
                    });

                var currentSortOption = sortGroup
                    .FirstOrDefault(it => (it as GenericSortOptionCellViewModel).Key == filterInput.SelectedSortOptionKey);
                // Same fallback as for date ranges: an unmatched or null SelectedSortOptionKey
                // selects the first sort option.
                _currentSortOption = currentSortOption as GenericSortOptionCellViewModel ?? sortGroup[0] as GenericSortOptionCellViewModel;
                _currentSortOption.IsSelected = true;

                FacetViewModels.Add(sortGroup);
            }

            VehiclesCount = _input.InitialCount;
            // A missing dictionary is replaced with an empty one so later indexing, Clear and
            // enumeration have something to work on.
            AppliedFilters = _input.AppliedFilters ?? new Dictionary<string, List<string>>();
            ShouldDisplayVehicleCount = _input.ShouldDisplayTotalCount;

            ItemTappedCommand = new RelayCommand<ISortFilterCellViewModel>(OnItemTapped);
            ErrorButtonCommand = new RelayCommand(OnErrorButtonTapped);
            ApplyFiltersCommand = new RelayCommand(OnFiltersApplied);
            ClearAllCommand = new RelayCommand(OnClearTapped);
        }

        
        public INavigationService NavigationService { get; set; }
        
        public ViewState ViewState { get; }

        public RelayCommand<ISortFilterCellViewModel> ItemTappedCommand { get; }

        public RelayCommand ErrorButtonCommand { get; }

        public RelayCommand ApplyFiltersCommand { get; }

        public RelayCommand ClearAllCommand { get; }
        
        
        public string Title => AppResources.GenericFilterTitle;

        public string LoadingText => AppResources.LoadingFilters;

        public string ErrorTitle => AppResources.ErrorViewTitle;

        public string ErrorText => AppResources.ErrorViewDetails;

        public string NoContentTitle => AppResources.GenericFilterNoContent;

        public string ClearAllButtonTitle => AppResources.GenericFilterClearAllButton;

        public string SeeVehiclesButtonTitle => GetVehiclesButtonTitleText();

        public WeakObservableCollection<ObservableGroupCollection<GenericFacetGroupViewModel, ISortFilterCellViewModel>> FacetViewModels { get; }

        public int VehiclesCount
        {
            get => _vehiclesCount;
            set
            {
                Set(ref _vehiclesCount, value);
                // The button title depends on the count, so the view is told to re-read it
                // whenever the count is assigned.
                RaisePropertyChanged(nameof(SeeVehiclesButtonTitle));
            }
        }

        public bool ShouldDisplayVehicleCount { get; private set; }

        public Dictionary<string, List<string>> AppliedFilters
        {
            get => _appliedFilters;
            set => Set(ref _appliedFilters, value);
        }

        public BaseFilterInput Input
        {
            get { return _input; }
        }

        protected GenericExtraOptionCellViewModel CurrentDateRange 
        {
            get { return _selectedDateRange; }
            set
            {
                // Moves the selection mark from the old cell to the new one; this relies on a
                // range having been selected in the constructor, which only happens when the input
                // had date ranges.
                _selectedDateRange.IsSelected = false;
                _selectedDateRange = value;
                _selectedDateRange.IsSelected = true;
            }
        }
        protected IReadOnlyList<FacetValuesType> KnownFilterTypes { get; }

        private GenericSortOptionCellViewModel CurrentSortOption 
        {
            get { return _currentSortOption; }
            set
            {
                // Same mark swap as for date ranges, which keeps exactly one sort cell flagged as
                // selected.
                _currentSortOption.IsSelected = false;
                
                _currentSortOption = value;
                _currentSortOption.IsSelected = true;
            }
        }
        
        private bool HasAppliedFilters
        {
            get => _hasAppliedFilters;
            set
            {
                Set(ref _hasAppliedFilters, value);
                RaisePropertyChanged(nameof(SeeVehiclesButtonTitle));
            }
        }

        /// <summary>
        /// For example, a ScreenType of stock gives error|stock-filters, retry|stock-filters,
        /// api-call-complete|stock-filter and the page name stock:filter.
        /// </summary>
        private string ErrorAction => $"error|{ScreenType}-filters";

        private string RetryAction => $"retry|{ScreenType}-filters";

        private string ApiCallCompleteAction => $"api-call-complete|{ScreenType}-filter";

        private string PageName => $"{ScreenType}:filter";

        private void LogApiCallComplete()
        {
            _analyticsLogger.LogAction(ApiCallCompleteAction);
        }

        private void LogError()
        {
            var metadata = new Dictionary<string, string>
            {
                { "error", $"{ScreenType} filter facets request" }
            };
            _analyticsLogger.LogAction(ErrorAction, metadata);
        }

        private void LogRetry()
        {
            var metadata = new Dictionary<string, string>
            {
                { "error", $"{ScreenType} filter facets request" }
            };
            _analyticsLogger.LogAction(RetryAction, metadata);
        }

        private void LogFilterPage()
        {
            _analyticsLogger.LogState(PageName);
        }

        private void LogFilterSubmit(string allFacets, string allValues)
        {
            var metadata = new Dictionary<string, string>
            {
                { AllFacets, allFacets},
                { AllValues, allValues}
            };
            // The sort and date-range keys are only added when the screen has those groups, so the
            // metadata always has the two facet entries and up to two more.
            if (CurrentSortOption != null)
            {
                metadata.Add(SortByKey, CurrentSortOption.Key);
            }
            if (CurrentDateRange != null)
            {
                metadata.Add(DateRangeKey, CurrentDateRange.Key);
            }

            _analyticsLogger.LogAction(FilterSubmit, metadata);
        }

        private void LogFilterReset()
        {
            _analyticsLogger.LogAction(FilterReset);
        }

        public void ViewWillAppear()
        {
            LogFilterPage();
        }

        /// <summary>
        /// async void so the view can call it without awaiting; the loading state is set before the
        /// first await inside FetchFiltersAsync.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchFiltersAsync();
        }

        /// <summary>
        /// Puts the view into Loading, then lets the subclass fetch and populate the facet groups;
        /// a completion event is logged only if that finishes without throwing.
        /// </summary>
        public virtual async Task FetchFiltersAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;

            try
            {
                await PopulateFilterValues();
                LogApiCallComplete();
            }
            catch (RequestCanceledDueToNoReauthException) {}
            catch (OperationCanceledException) {}
            catch (ApiException)
            {
                LogError();
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Called back by a facet screen: replaces the whole value list for that facet, takes the
        /// match count computed there, and updates the matching cell in the group titled with the
        /// filter-by resource so it shows the new selection.
        /// </summary>
        public void OnFiltersApplied(string currentFacet, List<string> selectedFilters, int count)
        {
            _appliedFilters[currentFacet] = selectedFilters;
            HasAppliedFilters = true;
            VehiclesCount = count;
            (FacetViewModels.FirstOrDefault(group => group.Key.GroupTitle == AppResources.FilterByTitle)
                .FirstOrDefault(option => (option as GenericFacetOptionViewModel).Key == currentFacet) as GenericFacetOptionViewModel).AllValues = selectedFilters;
        }

        /// <summary>
        /// The snapshot holds the same dictionary instance, not a copy, along with the sort and
        /// date-range keys, which are null when the screen has no such group.
        /// </summary>
        public GenericSortFilterState GetCurrentState()
        {
            return new GenericSortFilterState
            {
                AppliedFilters = AppliedFilters,
                VehicleCount = VehiclesCount,
                CurrentSortOptionKey = CurrentSortOption?.Key,
                CurrentDateRangeOptionKey = CurrentDateRange?.Key
            };
        }

        /// <summary>
        /// Restores a snapshot. Empty or null keys keep the current selection, and other keys are
        /// looked up in the group whose title matches the resource. The flag is set to true
        /// whatever the snapshot holds.
        /// </summary>
        public void SetupWithState(GenericSortFilterState state)
        {
            VehiclesCount = state.VehicleCount;
            AppliedFilters = state.AppliedFilters;
            if (!String.IsNullOrEmpty(state.CurrentSortOptionKey))
            {
                CurrentSortOption = FacetViewModels.FirstOrDefault(group => group.Key.GroupTitle == AppResources.SortByGroupTitle)
                    .FirstOrDefault(sortOption => (sortOption as GenericSortOptionCellViewModel).Key == state.CurrentSortOptionKey) as GenericSortOptionCellViewModel;
            }

            if (!String.IsNullOrEmpty(state.CurrentDateRangeOptionKey))
            {
                CurrentDateRange = FacetViewModels.FirstOrDefault(group => group.Key.GroupTitle == AppResources.DateRangeButtonTitle)
                    .FirstOrDefault(dateRangeOption => (dateRangeOption as GenericExtraOptionCellViewModel).Key == state.CurrentDateRangeOptionKey) as GenericExtraOptionCellViewModel;
            }

            HasAppliedFilters = true;
        }

        /// <summary>
        /// With counts shown: 1 gives the singular text; 12 with filters applied gives the apply
        /// text formatted with 12; 12 with no filters gives the see-all text. With counts hidden,
        /// the generic see-vehicles text is used.
        /// </summary>
        private string GetVehiclesButtonTitleText()
        {
            if (ShouldDisplayVehicleCount)
            {
                if (VehiclesCount == 1)
                {
                    return AppResources.GenericFilterApplyButtonSingular;
                }
                else if (HasAppliedFilters)
                {
                    return string.Format(AppResources.GenericFilterApplyButton, VehiclesCount.ToString());
                }
                else
                {
                    return AppResources.GenericFilterSeeAllVehiclesButton;
                }
            }
            else
            {
                return AppResources.GenericFilterSeeVehiclesButton;
            }
        }

        private void OnItemTapped(ISortFilterCellViewModel viewModel)
        {
            // Facet cells open a child screen, while sort and date-range cells only move the
            // selection; a cell matching none of the three types is ignored.
            if (viewModel is GenericFacetOptionViewModel cellViewModel)
            {
                // passing previously applied filter values to new controller to see how many vehicles match the selected criteria
                var oldFilters = AppliedFilters.ToDictionary(entry => entry.Key,
                    entry => entry.Value.ToList());
                
                // The tapped facet is left out; for example, with make set to A and body set to B,
                // tapping make passes only body as other filters, and A is passed separately as
                // the current selection.
                oldFilters.Remove(cellViewModel.Key);

                // Radio buttons are recognised by the cell's FacetType, while the two list kinds
                // are recognised by the type of the cell's Facet.
                if (cellViewModel.FacetType == FacetValuesType.RadioButton)
                {
                    // navigate to radio button view using cellViewModel.Key as key
                    // Pass over list of already applied filters to prevent multiple 'Brand' filter sections from being created etc
                    var radioFilterInput = CreateRadioButtonFacetInput(cellViewModel.Key, cellViewModel.Label, GetSelectedFacetValues(cellViewModel.Key), oldFilters);
                    NavigationService?.NavigateToRadioButtonFacets(radioFilterInput);
                }
                else if (cellViewModel.Facet.Type == FacetValuesType.MultiSelectList)
                {
                    // navigate to multi select view using cellViewModel.Key as key
                    // Pass over list of already applied filters to prevent multiple 'Brand' filter sections from being created etc
                    var filterInput = CreateMultiselectFacetInput(cellViewModel.Key, cellViewModel.Label, GetSelectedFacetValues(cellViewModel.Key), oldFilters);
                    NavigationService?.NavigateToMultiSelectFacets(filterInput);
                }
                else if (cellViewModel.Facet.Type == FacetValuesType.GroupedMultiSelectList)
                {
                    // navigate to grouped multi select view using cellViewModel.Key as key
                    // Pass over list of already applied filters to prevent multiple 'Brand' filter sections from being created etc
                    var filterInput = CreateGroupedMultiselectFacetInput(cellViewModel.Key, cellViewModel.Label, GetSelectedFacetValues(cellViewModel.Key), oldFilters);
                    NavigationService?.NavigateToGroupedMultiselectFacet(filterInput);
                }
            }

            if (viewModel is GenericSortOptionCellViewModel sortOptionViewModel)
            {
                CurrentSortOption = sortOptionViewModel;
            }

            if (viewModel is GenericExtraOptionCellViewModel rangeOptionViewModel)
            {
                CurrentDateRange = rangeOptionViewModel;
            }
        }

        /// <summary>
        /// Copies the values stored under the given key into a new list, returning an empty list
        /// when the facet has no applied values.
        /// </summary>
        private List<string> GetSelectedFacetValues(string facetKey)
        {
            var selectedValues = new List<string>();
            foreach (var appliedFilter in AppliedFilters)
            {
                if (facetKey == appliedFilter.Key)
                {
                    foreach (var value in appliedFilter.Value)
                    {
                        selectedValues.Add(value);
                    }
                }
            }

            return selectedValues;
        }

        /// <summary>
        /// Logs the retry before fetching again; FetchFiltersAsync resets the state to Loading
        /// itself.
        /// </summary>
        private async void OnErrorButtonTapped()
        {
            LogRetry();
            await FetchFiltersAsync();
        }

        private void OnFiltersApplied()
        {
            // The analytics helpers summarise the facet keys and their values as two strings for
            // the submit event.
            LogFilterSubmit(_appliedFilters.ComputeAppliedFilters(), _appliedFilters.ComputeAppliedFilterValues());
            // A new dictionary is built, but it holds the same list instances as AppliedFilters.
            NavigationService?.OnFiltersApplied(AppliedFilters.ToDictionary(entry => entry.Key,
                entry => entry.Value), CurrentSortOption?.Key, CurrentDateRange?.Key);
        }

        private void OnClearTapped()
        {
            LogFilterReset();
            // Cleared in place rather than replaced, so a dictionary shared with the input or a
            // snapshot is emptied too.
            _appliedFilters.Clear();
            // Resets to the input's total count rather than the initial count.
            VehiclesCount = _input.TotalCount;
            HasAppliedFilters = false;
            
            // Empties every facet cell's displayed values; ToList is needed because List.ForEach
            // is used to run the assignment.
            FacetViewModels
                .SelectMany(it => it)
                .Where(it => it is GenericFacetOptionViewModel)
                .Cast<GenericFacetOptionViewModel>()
                .ToList()
                .ForEach(it => it.AllValues = new List<string>());
        }

        /// <summary>
        /// Implemented by the hosting view; every call goes through a null-conditional, so with no
        /// service set, taps and apply only update local state.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToMultiSelectFacets(BaseMultiselectFacetInput input);
            void NavigateToRadioButtonFacets(BaseRadioButtonFacetInput input);

            void NavigateToGroupedMultiselectFacet(BaseGroupedMultiselectFacetInput input);
            void OnFiltersApplied(Dictionary<string, List<string>> appliedFilters, string sortOption,
                string selectedDateRange);
        }
    }

    /// <summary>
    /// Seed data for the view model: counts, existing filters and the sort and date-range choices,
    /// each with the key preselected by the caller.
    /// </summary>
    public abstract class BaseFilterInput
    {
        protected BaseFilterInput()
        {
        }

        public abstract string InputType { get; } 

        public abstract bool ShouldDisplayTotalCount { get; }

        /// <summary>
        /// InitialCount is shown when the screen opens, and TotalCount is restored when all filters
        /// are cleared.
        /// </summary>
        public int InitialCount { get; set; }

        public int TotalCount { get; set; }
        
        public Dictionary<string, List<string>> AppliedFilters { get; set; }

        public List<SortOption> SortOptions { get; set; }

        public string SelectedSortOptionKey { get; set; }

        public List<Facet> DateRanges { get; set; }

        public string SelectedDateRangeKey { get; set; }
    }

    /// <summary>
    /// Selection snapshot produced by GetCurrentState and consumed by SetupWithState.
    /// </summary>
    public class GenericSortFilterState
    {
        public int VehicleCount { get; set; }
        public Dictionary<string, List<string>> AppliedFilters { get; set; }
        public string CurrentSortOptionKey { get; set; }
        public string CurrentDateRangeOptionKey { get; set; }
    }
}
