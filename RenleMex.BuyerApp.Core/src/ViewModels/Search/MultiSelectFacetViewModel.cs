/*
 * Drives a multi-select facet screen. ViewDidLoad fetches values for Input.Key and builds a
 * grouped list and a flat list that share the same cell objects. It preselects values already in
 * the search query's filter and marks disclaimer entries. Taps toggle cells through SelectedItem
 * and update a selected count that feeds the reset title. Applying a sort rebuilds both lists in
 * the chosen order. Done logs the selection and hands it to the navigation service, and it stays
 * disabled until a fetch yields values.
 */
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Facet = RenleMex.BuyerApp.Api.Data.BuyerApi.Facet;

namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public partial class MultiSelectFacetViewModel : ObservableObject
{
    /// <summary>
    /// Event and parameter names passed to the analytics logger.
    /// </summary>
    private const string FacetSubmit = "Facet_submit";
    private const string AllValues = "All_values";
    private const string SearchSection = "search_section";

    private readonly ISearchService _searchService;
    private readonly IAnalyticsLogger _analyticsLogger;
    private MultiSelectFacetValueCellViewModel _selectedItem;
    /// <summary>
    /// Number of selected values shown in ResetButtonTitle; recomputed on preselect and on each
    /// toggle, and set to zero on clear.
    /// </summary>
    private int _selectedFacetValuesCount;

    public SmartObservableCollection<SortOptionCellViewModel> SortOptions { get; } =
        new SmartObservableCollection<SortOptionCellViewModel>();

    public MultiSelectFacetViewModel(
        ISearchService searchService,
        IAnalyticsLogger analyticsLogger,
        MultiSelectFacetInput input)
    {
        _searchService = searchService;
        _analyticsLogger = analyticsLogger;
        GroupedFacetValues = new SmartObservableCollection<ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>>();
        FacetValues = new SmartObservableCollection<MultiSelectFacetValueCellViewModel>();
        Input = input;
        ViewState = new ViewState();

        // Each key serves as both key and label; the option equal to DefaultSortOption starts
        // checked, and CurrentSort later reads it.
        var sortOptions = input.SortOptions.Select(key => new SortOption { Key = key, Label = key }).Select(option =>
            new SortOptionCellViewModel(
                option,
                option.Key == Input.DefaultSortOption,
                SortOptionCellViewModel.SortDirection.Unknown));

        SortOptions.Reset(sortOptions.ToList());
    }

    /// <summary>
    /// Set from outside; when it is null, Done and the sort button do nothing beyond logging.
    /// </summary>
    public INavigationService NavigationService { get; set; }
    public MultiSelectFacetInput Input { get; }
    public SmartObservableCollection<ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>> GroupedFacetValues { get; }
    public SmartObservableCollection<MultiSelectFacetValueCellViewModel> FacetValues { get; }
    public ViewState ViewState { get; }

    public string DoneButtonTitle => AppResources.GenericFacetValuesApplyButtonText;
    public string ResetButtonTitle => string.Format(AppResources.ResetAllFields, _selectedFacetValuesCount);
    public string SortButtonTitle => AppResources.SortButtonTitle;
    public string Title => Input.Name;
    public string LoadingText => AppResources.LoadingFilters;
    public string TryAgainText => AppResources.TryAgain;
    public string NoFiltersFoundText => AppResources.NoFiltersFound;
    public string DisclaimerText { get; set; }
    public bool ShouldDisplayDisclaimer { get; private set; }
    public bool ShouldDisplaySortOptions => SortOptions.Any();
    /// <summary>
    /// The key of the first checked option, or null when none is checked; GetSortFunction keeps the
    /// current order for null.
    /// </summary>
    private string CurrentSort => SortOptions.FirstOrDefault(vm => vm.IsChecked)?.SortOption?.Key;

    public MultiSelectFacetValueCellViewModel SelectedItem
    {
        get => _selectedItem;
        // Every assignment, including null, toggles the given cell if there is one and recounts
        // selections over FacetValues.
        set
        {
            _selectedItem = value;
            HandleSelectedMultiSelectFacetValueCellViewModelChanged(_selectedItem);
        }
    }

    public async void ViewDidLoad() => await FetchFacetValuesAsync();

    public void ViewWillAppear() => LogViewWillAppear();

    private void LogViewWillAppear()
    {
        var sectionParameters = new Dictionary<string, string>
        {
            { SearchSection, Input.ScreenType }
        };

        // The state name embeds the facet name, e.g. Name "Brand" logs "Facet_Brand", with the
        // screen type as the section parameter.
        _analyticsLogger.LogState($"Facet_{Input.Name}", sectionParameters);
    }

    public virtual async Task FetchFacetValuesAsync()
    {
        // Loading is set first; each outcome below replaces it except the reauth cancellation,
        // which leaves Loading in place.
        ViewState.CurrentState = ViewState.State.Loading;

        try
        {
            var facets = await _searchService.FetchFacetValuesAsync(
                Input.Key,
                Input.SearchQuery);

            var groupedFacetValues = CreateFacetValueGroups(facets);
            // Flattening keeps the same cell instances, so a toggle made through FacetValues also
            // shows in the grouped list.
            var viewModels = groupedFacetValues.SelectMany(group => group).ToList();

            if (viewModels.Any())
            {
                // Preselection runs before the disclaimer suffix is added and matches on
                // Description, so the suffix never affects which values start selected.
                PreselectFacetValues(viewModels);

                ShouldDisplayDisclaimer = facets.Information?.Disclaimer != null;
                if (ShouldDisplayDisclaimer)
                {
                    DisclaimerText = facets.Information.Disclaimer.Key;
                    // The notification is raised only when a disclaimer exists; DisclaimerText is
                    // assigned first so the view reads the new text.
                    OnPropertyChanged(nameof(ShouldDisplayDisclaimer));

                    foreach (var facetName in facets.Information.Disclaimer.FacetName)
                    {
                        // Matches on display name and marks only the first cell with that name;
                        // disclaimer names without a cell are skipped.
                        var model = viewModels.Find(facet => facet.Name == facetName);
                        if (model != null)
                        {
                            model.Name = facetName + " *";
                        }
                    }
                }

                // Both lists are published only after selection and names are final.
                GroupedFacetValues.Reset(groupedFacetValues);
                FacetValues.Reset(viewModels);
                ViewState.CurrentState = ViewState.State.Content;

                // Re-evaluates HasFacetValues now that FacetValues holds items.
                DoneTappedCommand.NotifyCanExecuteChanged();
                SortButtonPressedCommand.NotifyCanExecuteChanged();
            }
            else
            {
                // An empty result leaves both lists as they were and shows the no-content state.
                ViewState.CurrentState = ViewState.State.NoContent;
            }
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // Cancelation is not done on purpose, thus this is a no-op
        }
        catch (ApiException)
        {
            // API failures show the error state; the retry command calls this method again.
            ViewState.CurrentState = ViewState.State.Error;
        }
    }

    private List<ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>> CreateFacetValueGroups(
        FacetValues facets)
    {
        // Buckets facet items by the first character of their Key, case-sensitively, and puts all
        // their values under that letter; keys "Apple", "Avocado" and "Banana" give groups "A" and
        // "B".
        if (Input.HasAlphabeticalGrouping)
        {
            return facets.Items.GroupBy(item => item.Key.Substring(0, 1)).Select(group =>
            {
                var groups = new ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>(
                    new FacetValueGroupViewModel(group.Key));
                foreach (var facet in group)
                {
                    foreach (var value in facet.Items)
                    {
                        groups.Add(new MultiSelectFacetValueCellViewModel(value));
                    }
                }

                return groups;
            }).ToList();
        }

        // Otherwise each facet item becomes one group headed by its own Key, keeping the source
        // order of items and values.
        return facets.Items.Select(facetItem =>
        {
            var facetValues = new ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>(
                new FacetValueGroupViewModel(facetItem.Key));

            facetItem.Items.Select(facetItemValue =>
                    new MultiSelectFacetValueCellViewModel(facetItemValue))
                .ToList()
                .ForEach(multiSelectFacetValueCellViewModel => facetValues.Add(multiSelectFacetValueCellViewModel));

            return facetValues;
        }).ToList();
    }

    private void PreselectFacetValues(List<MultiSelectFacetValueCellViewModel> viewModels)
    {
        // Without an entry for this facet the fresh cells stay unselected and the count keeps its
        // previous value.
        if (Input.SearchQuery.FilterQuery.TryGetValue(Input.Key, out var selectedValues))
        {

            foreach (var facetValueViewModel in viewModels)
            {
                // An exact, case-sensitive match on Description; cells not listed are set to
                // unselected.
                facetValueViewModel.IsSelected = selectedValues
                    .FirstOrDefault(item => item == facetValueViewModel.FacetItemValue.Description) != null;
            }

            // Equals the number of selected cells; the projection does not change the count.
            _selectedFacetValuesCount = viewModels.Where(item => item.IsSelected)
                .Select(item => new SelectedFacet.Value(item.Name, item.FacetItemValue.Description)).ToList().Count;

            OnPropertyChanged(nameof(ResetButtonTitle));
        }
    }

    private void HandleSelectedMultiSelectFacetValueCellViewModelChanged(
        MultiSelectFacetValueCellViewModel selectedMultiSelectFacetValueCellViewModel)
    {
        if (selectedMultiSelectFacetValueCellViewModel != null)
        {
            selectedMultiSelectFacetValueCellViewModel.IsSelected = !selectedMultiSelectFacetValueCellViewModel.IsSelected;
        }

        // Recounted from FacetValues rather than adjusted by one, so a null assignment still
        // yields the right total.
        _selectedFacetValuesCount = FacetValues.Where(item => item.IsSelected)
            .Select(item => new SelectedFacet.Value(item.Name, item.FacetItemValue.Description)).ToList().Count;

        OnPropertyChanged(nameof(ResetButtonTitle));
    }

    /// <summary>
    /// The CanExecute source for Done and sort; it is re-evaluated only where
    /// NotifyCanExecuteChanged is called.
    /// </summary>
    private bool HasFacetValues() => FacetValues.Any();

    [RelayCommand(CanExecute = nameof(HasFacetValues))]
    private void OnDoneTapped()
    {
        // Each pair carries the shown name, which may be the none label or end in the disclaimer "
        // *", together with the raw Description.
        var selectedFacets = FacetValues.Where(item => item.IsSelected)
            .Select(item => new SelectedFacet.Value(item.Name, item.FacetItemValue.Description)).ToList();

        LogDoneTapped(selectedFacets);
        // The selection is logged even when no navigation service is set.
        NavigationService?.DismissScreenWithSelectedFacet(new SelectedFacet(Input.Key, selectedFacets));
    }

    private void LogDoneTapped(List<SelectedFacet.Value> value)
    {
        // All labels are joined into one comma-separated parameter value.
        var selectedValues = string.Join(",", value.Select(value => value.DisplayLabel));

        var parameters = new Dictionary<string, string>
        {
            { AllValues, selectedValues },
            { SearchSection, Input.ScreenType }
        };

        _analyticsLogger.LogAction(FacetSubmit, parameters, false);
    }

    [RelayCommand]
    private void OnApplySort(SortOptionCellViewModel viewModel)
    {
        // Checks every option whose key equals the tapped one and unchecks the rest, so SwitchSort
        // reads the new choice through CurrentSort.
        SortOptions.ToList().ForEach(sortOption => sortOption.IsChecked = sortOption.SortOption.Key == viewModel.SortOption.Key);

        SwitchSort();
    }

    [RelayCommand(CanExecute = nameof(HasFacetValues))]
    private void OnSortButtonPressed()
    {
        NavigationService?.NavigateToSortOptions();
    }

    [RelayCommand]
    private void OnClearSelectedFacets()
    {
        foreach (var facetValueViewModel in FacetValues)
        {
            facetValueViewModel.IsSelected = false;
        }

        _selectedFacetValuesCount = 0;

        OnPropertyChanged(nameof(ResetButtonTitle));
    }

    [RelayCommand]
    private async Task OnRetryLoadingFacetValues() => await FetchFacetValuesAsync();

    private void SwitchSort()
    {
        var sortedGroups =
            new List<ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>>();

        foreach (var group in GroupedFacetValues)
        {
            // Builds a new group under the same header, holding the same cells, so selections
            // carry over.
            var observableGroup = new ObservableGroupCollection<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>(group.Key);

            observableGroup.Reset(group);

            sortedGroups.Add(observableGroup);
        }


        var sortedValues = FacetValues.ToList();
        // The flat list and each group are sorted with the same function, so both views show the
        // same order.
        sortedValues = GetSortFunction(CurrentSort).Invoke(sortedValues).ToList();

        foreach (var group in sortedGroups)
        {
            var sortedItems = GetSortFunction(CurrentSort).Invoke(group).ToList();
            group.Reset(sortedItems);
        }

        FacetValues.Reset(sortedValues);
        GroupedFacetValues.Reset(sortedGroups);
    }

    private Func<IEnumerable<MultiSelectFacetValueCellViewModel>, IEnumerable<MultiSelectFacetValueCellViewModel>>
        GetSortFunction(string str)
    {
        // Keys compare case-insensitively; an unknown or null key returns the input unchanged.
        switch (str?.ToLowerInvariant())
        {
            case "alphabetically":
                // Sorts by raw Description rather than the shown name, so the none label and the
                // disclaimer suffix do not affect order.
                return input => input.OrderBy(vm => vm.FacetItemValue.Description);
            case "count":
                // Highest count first, e.g. 5, 12, 3 becomes 12, 5, 3.
                return input => input.OrderByDescending(vm => vm.FacetItemValue.Count);
            default:
                return input => input;
        }
    }

    /// <summary>
    /// Navigation that the view model needs from outside, supplied through the NavigationService
    /// property.
    /// </summary>
    public interface INavigationService
    {
        void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet);
        void NavigateToSortOptions();

    }
}
