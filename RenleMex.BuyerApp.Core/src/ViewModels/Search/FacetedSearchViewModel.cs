/*
 * Backs a faceted vehicle search screen: it loads facet definitions from the search service,
 * groups them into three sections of cells, and keeps a shared SearchQuery in step with what the
 * user picks on each facet screen. Selecting a cell sends the user to a multi-select, range or
 * checkbox facet screen, and each input carries the same query instance. When the user returns,
 * OnFacetSelectionFinished writes the values into the query and clears any dependent facets. It
 * then re-fetches the result count, which drives the show-results button and the filter label.
 * After a weak reauthentication the facets are fetched again and the current selections are
 * carried onto the new cells; logging out removes both event subscriptions.
 */
using System.Windows.Input;
using Autofac;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.Resx;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public partial class FacetedSearchViewModel : ObservableObject
{
    private const string ScreenName = "Search";
    private const string ResetAction = "Search_reset";
    private const string SearchSubmitAction = "Search_submit";
    private const string AllFacets = "All_facets";
    private const string ScreenType = "search";

    private const string MakeKey = "Make";
    private const string ModelKey = "Model";
    private const string ModelGroupKey = "ModelGroup";
    private const string DerivativeKey = "Derivative";

    /// <summary>
    /// The first list also fixes the display order of its section and is the only section built
    /// with IsDisplayed false. The second list fixes the order of the second section, and every
    /// other known facet falls into the third.
    /// </summary>
    private readonly string[] _firstFacetGroupKeys = { "VehicleType", "Make", "ModelGroup", "Model", "Derivative" };
    private readonly string[] _secondFacetGroupKeys = { "SaleLocation", "SaleDate", "SaleType", "SaleChannel" };
    /// <summary>
    /// A single query object is kept for the view model's lifetime. The same instance goes into
    /// every facet screen input and into the search results input, so all of them share one set of
    /// filters.
    /// </summary>
    private readonly SearchQuery _query = new SearchQuery();

    private readonly ISearchService _searchService;
    private readonly ISessionReauthenticationService _sessionReauthenticationService;
    private readonly IUserService _userService;
    private readonly IAnalyticsLogger _analyticsLogger;

    private FacetCellViewModel _selectedFacet;
    private int _numberOfSearchResults;
    /// <summary>
    /// Facet keys are lower-cased before this lookup, so entries here must be lower-case. For
    /// example, a Range facet keyed "Mileage" matches "mileage".
    /// </summary>
    private string[] _knownRangeFacets = { "dateregistered", "capcleanprice", "mileage"};
    private string[] _knownCheckboxFacets = { "hasbatteryhealthreport" };
    /// <summary>
    /// Maps a parent facet key to the child keys that depend on it. Picking a Make clears the
    /// ModelGroup, Model and Derivative filters, and those children stay disabled while Make has no
    /// applied values.
    /// </summary>
    private Dictionary<string, List<string>> _facetDependencies = new Dictionary<string, List<string>>
    {
        { MakeKey, new List<string> { ModelGroupKey, ModelKey, DerivativeKey } }
    };

    public FacetedSearchViewModel(ISearchService searchService,
        ISessionReauthenticationService sessionReauthenticationService,
        IUserService userService, IAnalyticsLogger analyticsLogger)
    {
        _searchService= searchService;
        _sessionReauthenticationService = sessionReauthenticationService;
        _userService = userService;
        _analyticsLogger = analyticsLogger;
        // These handlers hold a reference to this instance, so SafeDispose must be called to
        // detach them. OnLoggedOut does this itself.
        _sessionReauthenticationService.WeakReauthenticated += OnReauthenticated;
        _userService.LoggedOut += OnLoggedOut;
        Facets = new SmartObservableCollection<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>>();
        ViewState = new ViewState();
    }

    public interface INavigationService : ISearchResultsNavigationService, IMultiSelectFacetNavigationService, IRangeFacetNavigationService, ICheckBoxFacetNavigationService
    {
    }

    public INavigationService? NavigationService { get; set; }

    public SmartObservableCollection<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>> Facets { get; }

    public ViewState ViewState { get; private set; }

    public string NumberOfSelectedFiltersText { get; set; }

    public string ResetButtonTitle => string.Format(AppResources.ResetAllFields, NumberOfSelectedFilters);

    public string ShowSearchResultsButtonTitle { get; private set; }

    public string ErrorButtonTitle => AppResources.TryAgain;

    public string RetryFetchingCountsButtonTitle => AppResources.Retry;

    public string RetryFetchingCountsMessage => AppResources.LoadingIssues;

    public string LoadingFacetsText => AppResources.LoadingSearch;

    public bool HasErrorWhileFetchingCounts { get; private set; }

    public bool ConnectionInProgress { get; private set; }

    public AppliedFiltersLabelColorState AppliedFiltersLabelColor { get; private set; }

    /// <summary>
    /// Every assignment triggers navigation, even when the same cell is set again. Null or a
    /// disabled cell does nothing.
    /// </summary>
    public FacetCellViewModel SelectedFacet
    {
        get => _selectedFacet;
        set
        {
            _selectedFacet = value;

            HandleFacetSelectionChanged(_selectedFacet);
        }
    }

    private int NumberOfSelectedFilters => _query.NumberOfSelectedFilters;

    /// <summary>
    /// This is async void, so any exception other than those caught below goes to the
    /// synchronization context instead of a caller.
    /// </summary>
    public async void ViewDidLoad()
    {
        await FetchFacetsAndCountIfNeededAsync();
    }


    public void ViewDidAppear()
    {
        LogViewDidAppear();
    }

    public void SafeDispose()
    {
        _sessionReauthenticationService.WeakReauthenticated -= OnReauthenticated;
        _userService.LoggedOut -= OnLoggedOut;
    }

    /// <summary>
    /// Facets are fetched only while the collection is empty; otherwise the view just returns to
    /// Content. If the request is cancelled for lack of reauthentication, the state stays Loading.
    /// </summary>
    public virtual async Task FetchFacetsIfNeededAsync()
    {
        if (!Facets.Any())
        {
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                AddFacets(await _searchService.FetchFacetsAsync());
                UpdateFacetsEnabledState();
                ViewState.CurrentState = ViewState.State.Content;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                return;
            }
            catch (ApiException)
            {
                ViewState.CurrentState = ViewState.State.Error;
            }
        }
        else
        {
            ViewState.CurrentState = ViewState.State.Content;
        }
    }

    /// <summary>
    /// Refreshes facets without clearing the user's selections. An ApiException is swallowed, so
    /// the old facets and the previous view state remain.
    /// </summary>
    public virtual async Task FetchLatestFacetsAsync()
    {
        try
        {
            UpdateCurrentFacetsWithLatestFacets(await _searchService.FetchFacetsAsync());
            UpdateFilterQueryWithLatestFacets();
            // The count is not awaited, so the enabled-state update and the switch to Content
            // happen before the new count arrives.
            FetchSummaryResultsThroughFireAndForget();
            UpdateFacetsEnabledState();
            ViewState.CurrentState = ViewState.State.Content;
        }
        catch (ApiException)
        {
        }
    }

    /// <summary>
    /// The UI is refreshed once before the request so the button and label show the loading state,
    /// and again in finally. On cancellation the early return still runs finally, so
    /// ConnectionInProgress is reset. On ApiException the old count is kept, but CanApplyFilters
    /// turns false because of the error flag.
    /// </summary>
    public virtual async Task FetchSummaryResultsAsync()
    {
        HasErrorWhileFetchingCounts = false;
        ConnectionInProgress = true;
        UpdateShowResultsSection();
        try
        {
            _numberOfSearchResults = (await _searchService.FetchSummaryResultsAsync(_query)).Count;
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            return;
        }
        catch (ApiException)
        {
            HasErrorWhileFetchingCounts = true;
        }
        finally
        {
            ConnectionInProgress = false;
            UpdateShowResultsSection();
        }
    }

    /// <summary>
    /// The query is cleared before the cells, and the enabled states are recomputed, so children
    /// such as Model become disabled once Make is empty. The count is then fetched for the empty
    /// query.
    /// </summary>
    public async Task ResetFiltersAsync()
    {
        LogResetFilters();
        _query.ClearAll();

        Facets.SelectMany(facetGroup => facetGroup).ToList().ForEach(viewModel => viewModel.Clear());
        UpdateFacetsEnabledState();
        await FetchSummaryResultsAsync();
    }

    /// <summary>
    /// A key that matches no current cell leaves the query untouched, but the enabled states are
    /// still recomputed and the count is still refetched.
    /// </summary>
    public async void OnFacetSelectionFinished(SelectedFacet selectedFacet)
    {
        if (Facets.SelectMany(facetGroup => facetGroup).Select(facet => facet.Key)
            .ToList().Contains(selectedFacet.Key))
        {
            var values = selectedFacet.Values.Select(value => value.FilterQueryPart).ToList();
            _query.UpdateFilterQuery(selectedFacet.Key, values);
            _query.UpdateAdditionalQuery(selectedFacet.Key, selectedFacet.AdditionalQuery);
            UpdateSelectedFacetUI(selectedFacet);

            // The children are cleared on every Make result, even when the same makes are chosen
            // again. This keeps a Model filter from outliving the Make it belonged to.
            if (_facetDependencies.ContainsKey(selectedFacet.Key))
            {
                foreach (var key in _facetDependencies[selectedFacet.Key])
                {
                    _query.UpdateFilterQuery(key, new List<string>());
                    _query.UpdateAdditionalQuery(key, new List<AdditionalQuery>());
                    Facets.SelectMany(facetGroup => facetGroup)
                        .FirstOrDefault(vm => vm.Key == key)?.Update(null, null);
                }
            }
        }

        UpdateFacetsEnabledState();

        await FetchSummaryResultsAsync();
    }

    private bool CanApplyFilters()
    {
        // The button stays enabled only after a count has loaded without error and is above zero.
        // For example, a successful count of 0 disables it.
        return !HasErrorWhileFetchingCounts && !ConnectionInProgress && _numberOfSearchResults > 0;
    }

    private async void OnReauthenticated(object sender, EventArgs e)
    {
        await FetchLatestFacetsAsync();
    }

    private void OnLoggedOut(object sender, EventArgs e)
    {
        SafeDispose();
    }

    /// <summary>
    /// Single throws when zero cells or more than one cell share the key. The caller has already
    /// checked that the key exists.
    /// </summary>
    private void UpdateSelectedFacetUI(SelectedFacet selectedFacet)
    {
        { // Update view model
            Facets.SelectMany(facetGroup => facetGroup)
                .Single(viewModel => viewModel.Key == selectedFacet.Key)
                .Update(selectedFacet.Values, selectedFacet.AdditionalQuery);
        }
    }

    /// <summary>
    /// A missing parent cell counts as having no applied values, so its children are disabled.
    /// </summary>
    private void UpdateFacetsEnabledState()
    {
        var allFacets = Facets.SelectMany(group => group);

        foreach (var key in _facetDependencies.Keys)
        {
            var parentFacet = allFacets.FirstOrDefault(vm => vm.Key == key);
            var shouldEnable = parentFacet?.AppliedValues.Any() ?? false;

            foreach (var childKey in _facetDependencies[key])
            {
                var relatedFacet = allFacets.FirstOrDefault(vm => vm.Key == childKey);
                if (relatedFacet != null)
                {
                    relatedFacet.IsEnabled = shouldEnable;
                }
            }
        }
    }

    /// <summary>
    /// Both requests start together and run at the same time; the method finishes once both have
    /// completed.
    /// </summary>
    private async Task FetchFacetsAndCountIfNeededAsync()
    {
        var tasks = new[]
        {
            FetchFacetsIfNeededAsync(),
            FetchSummaryResultsAsync()
        };
        
        // Wait for all the tasks to complete
        await Task.WhenAll(tasks);
    }

    private async void FetchSummaryResultsThroughFireAndForget()
    {
        await FetchSummaryResultsAsync();
    }

    /// <summary>
    /// The toolkit generates ShowSearchResultsCommand from this method and asks CanApplyFilters
    /// whether it may run. UpdateShowResultsSection re-raises that check after each count request.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanApplyFilters))]
    private void OnShowSearchResults()
    {
        LogShowSearchResultsTapped();
        var searchResultsInput =
            new SearchResultsInput(_numberOfSearchResults, _query, "Search_results");
        NavigationService?.NavigateToSearchResults(searchResultsInput);
    }

    [RelayCommand]
    private async Task OnReset()
    {
        await ResetFiltersAsync();
    }

    [RelayCommand]
    private async Task OnRetryLoadingFacets()
    {
        await FetchFacetsAndCountIfNeededAsync();
    }

    [RelayCommand]
    private async Task OnRetryFetchingSummaryResults()
    {
        await FetchSummaryResultsAsync();
    }

    /// <summary>
    /// Facets are sorted by BuyerSearchIndex first, so the third section keeps that order. The
    /// first two sections are then re-sorted by their fixed key lists. For example, Make with index
    /// 2 still follows VehicleType with index 9.
    /// </summary>
    private void AddFacets(Facets facets)
    {
        var finalGroups = new List<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>>();

        RemoveUnknownTypeFacets(facets);

        var allFacets = facets.AuctionFacets
            .Union(facets.VehicleFacets)
            .Union(facets.ExtraFilters)
            .OrderBy(facet => facet.BuyerSearchIndex)
            .ToList();

        var firstGroup = allFacets
            .Where(it => _firstFacetGroupKeys.Contains(it.Key))
            .OrderBy(facet => Array.IndexOf(_firstFacetGroupKeys, facet.Key));
        var secondGroup = allFacets
            .Where(it => _secondFacetGroupKeys.Contains(it.Key))
            .OrderBy(facet => Array.IndexOf(_secondFacetGroupKeys, facet.Key));
        // Except removes the facets already placed in the first two sections, so each facet lands
        // in only one section.
        var thirdGroup = allFacets.Except(firstGroup).Except(secondGroup);

        finalGroups.Add(CreateFacetGroup(false, firstGroup.ToList()));
        finalGroups.Add(CreateFacetGroup(true, secondGroup.ToList()));
        finalGroups.Add(CreateFacetGroup(true, thirdGroup.ToList()));

        Facets.Reset(finalGroups);
    }

    /// <summary>
    /// Builds new sections like AddFacets, but without the BuyerSearchIndex sort. The new cells are
    /// synced while Facets still holds the current cells, so they take on the current applied
    /// values before the reset swaps them in.
    /// </summary>
    private void UpdateCurrentFacetsWithLatestFacets(Facets facets)
    {
        var finalGroups = new List<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>>();

        RemoveUnknownTypeFacets(facets);

        var allFacets = facets.AuctionFacets.Union(facets.VehicleFacets).Union(facets.ExtraFilters);
        var firstGroup = allFacets
            .Where(it => _firstFacetGroupKeys.Contains(it.Key))
            .OrderBy(facet => Array.IndexOf(_firstFacetGroupKeys, facet.Key));
        var secondGroup = allFacets
            .Where(it => _secondFacetGroupKeys.Contains(it.Key))
            .OrderBy(facet => Array.IndexOf(_secondFacetGroupKeys, facet.Key));
        var thirdGroup = allFacets.Except(firstGroup).Except(secondGroup);

        finalGroups.Add(CreateFacetGroup(false, firstGroup.ToList()));
        finalGroups.Add(CreateFacetGroup(true, secondGroup.ToList()));
        finalGroups.Add(CreateFacetGroup(true, thirdGroup.ToList()));

        SyncFacetsState(finalGroups.SelectMany(facetGroup => facetGroup).ToList());

        Facets.Reset(finalGroups);
    }

    /// <summary>
    /// Replaces the three lists on the passed Facets object, so the caller's object is changed.
    /// </summary>
    private void RemoveUnknownTypeFacets(Facets facets)
    {
        facets.AuctionFacets = facets.AuctionFacets.Where(IsKnownFacet).ToList();
        facets.VehicleFacets = facets.VehicleFacets.Where(IsKnownFacet).ToList();
        facets.ExtraFilters = facets.ExtraFilters.Where(IsKnownFacet).ToList();
    }

    private bool IsKnownFacet(Facet facet)
    {
        // Multi-select types are always kept. Range and CheckBox facets are kept only when their
        // lower-cased key is in the matching list. Unknown and any other type fall through to
        // false.
        switch (facet.Type)
        {
            case FacetValuesType.GroupedMultiSelectList:
                return true;

            case FacetValuesType.MultiSelectList:
                return true;

            case FacetValuesType.Range:
                // Available range facets
                return _knownRangeFacets.Contains(facet.Key.ToLowerInvariant());

            case FacetValuesType.CheckBox:
                // Available boolean facets
                return _knownCheckboxFacets.Contains(facet.Key.ToLowerInvariant());

            case FacetValuesType.Unknown:

            default:
                return false;
        }
    }

    /// <summary>
    /// The parameter receives the freshly built cells while Facets still holds the displayed ones.
    /// Each new cell copies the applied values of the displayed cell with the same key, or gets
    /// nulls when the key is new.
    /// </summary>
    private void SyncFacetsState(List<FacetCellViewModel> oldFacets)
    {
        var newFacets = Facets.SelectMany(facetGroup => facetGroup).ToList();
        foreach (var facet in oldFacets)
        {
            var newFacet = newFacets.FirstOrDefault(newFacet => newFacet.Key == facet.Key);
            facet.Update(newFacet?.AppliedValues, newFacet?.AdditionalQuery);
        }
    }

    /// <summary>
    /// Passes the keys of the cells now shown, after unknown facets have been removed, so the query
    /// can be reconciled with the facets that actually loaded.
    /// </summary>
    private void UpdateFilterQueryWithLatestFacets()
    {
        var successFacetKeys = Facets.SelectMany(facetGroup => facetGroup).Select(facet => facet.Key).ToList();
        _query.UpdateWithKeys(successFacetKeys);
    }

    /// <summary>
    /// Each Facet becomes one cell, named by GetNewFacetName, under a group header that carries the
    /// displayed flag.
    /// </summary>
    private ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel> CreateFacetGroup(bool isDisplayed,
        IList<Facet> facets)
    {
        var facetGroupViewModel = new FacetGroupViewModel { IsDisplayed = isDisplayed };
        var facetGroup = new ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>(facetGroupViewModel);

        facets.ToList().ForEach(facet =>
        {
            facetGroup.Add(new FacetCellViewModel(facet, facet.GetNewFacetName()));
        });

        return facetGroup;
    }

    /// <summary>
    /// Picks the navigation interface that matches the facet type and passes the shared query.
    /// Grouped multi-select passes true and plain multi-select passes false for the same screen
    /// input. A null NavigationService skips navigation.
    /// </summary>
    private void HandleFacetSelectionChanged(FacetCellViewModel? facetCellViewModel)
    {
        if (facetCellViewModel == null || !facetCellViewModel.IsEnabled)
        {
            // Nothing was selected or we clicked on a disabled cell
            return;
        }

        if (facetCellViewModel.Facet.Type == FacetValuesType.GroupedMultiSelectList)
        {
            // Show the multibox search view
            ((IMultiSelectFacetNavigationService?)NavigationService)?.NavigateToFacet(new MultiSelectFacetInput(
                facetCellViewModel.Facet,
                _query,
                true,
                ScreenType));
        }
        else if (facetCellViewModel.Facet.Type == FacetValuesType.MultiSelectList)
        {
            ((IMultiSelectFacetNavigationService?)NavigationService)?.NavigateToFacet(new MultiSelectFacetInput(
                facetCellViewModel.Facet,
                _query,
                false,
                ScreenType));
        }
        else if (facetCellViewModel.Facet.Type == FacetValuesType.Range)
        {
            ((IRangeFacetNavigationService?)NavigationService)?.NavigateToFacet(new RangeFacetInput(facetCellViewModel.Facet, _query));
        }
        else if (facetCellViewModel.Facet.Type == FacetValuesType.CheckBox)
        {
            ((ICheckBoxFacetNavigationService?)NavigationService)?.NavigateToFacet(
                new CheckBoxFacetInput(facetCellViewModel.Facet, facetCellViewModel.FacetName, _query));
        }
    }

    /// <summary>
    /// The command's can-execute state is refreshed first, so the button text, the filter label and
    /// the retry flag all follow the same state.
    /// </summary>
    private void UpdateShowResultsSection()
    {
        ShowSearchResultsCommand.NotifyCanExecuteChanged();
        FormatShowResultsButtonText();
        FormatNumberOfFiltersText();
        FormatTryAgainButton();
    }

    private void FormatTryAgainButton()
    {
        OnPropertyChanged(nameof(HasErrorWhileFetchingCounts));
    }

    /// <summary>
    /// Example: 1234 results with the command enabled gives "1,234" in the plural title, because n0
    /// adds group separators. A count of 1 gives the singular title. With no request running and no
    /// error, the command is disabled only when the count is 0, so the last branch shows 0.
    /// </summary>
    private void FormatShowResultsButtonText()
    {
        if (ShowSearchResultsCommand.CanExecute(null))
        {
            var formattedSearchResultsString = $"{_numberOfSearchResults:n0}";

            ShowSearchResultsButtonTitle = _numberOfSearchResults > 1
                ? string.Format(AppResources.ShowSearchResultsButtonTitlePlural, formattedSearchResultsString)
                : AppResources.ShowSearchResultsButtonTitleSingular;
        }
        else if (ConnectionInProgress || HasErrorWhileFetchingCounts)
        {
            ShowSearchResultsButtonTitle = AppResources.ShowSearchResultsButtonTitleLoadingOrError;
        }
        else
        {
            ShowSearchResultsButtonTitle = string.Format(AppResources.ShowSearchResultsButtonTitlePlural, 0);
        }

        OnPropertyChanged(nameof(ShowSearchResultsButtonTitle));
    }

    /// <summary>
    /// The error state shows a generic message instead of the filter count. ResetButtonTitle is
    /// raised only in the normal state, so the reset label updates once a count request has
    /// succeeded.
    /// </summary>
    private void FormatNumberOfFiltersText()
    {
        if (HasErrorWhileFetchingCounts)
        {
            AppliedFiltersLabelColor = AppliedFiltersLabelColorState.Error;
            NumberOfSelectedFiltersText = AppResources.GenericErrorMessage;
        }
        else if (ConnectionInProgress)
        {
            AppliedFiltersLabelColor = AppliedFiltersLabelColorState.Loading;
            NumberOfSelectedFiltersText = NumberOfSelectedFilters == 1
                ? AppResources.OneSelectedFilter
                : string.Format(AppResources.NumberOfSelectedFilters, NumberOfSelectedFilters);
        }
        else
        {
            AppliedFiltersLabelColor = AppliedFiltersLabelColorState.Normal;
            NumberOfSelectedFiltersText = NumberOfSelectedFilters == 1
                ? AppResources.OneSelectedFilter
                : string.Format(AppResources.NumberOfSelectedFilters, NumberOfSelectedFilters);
            OnPropertyChanged(nameof(ResetButtonTitle));
        }

        OnPropertyChanged(nameof(AppliedFiltersLabelColor));
        OnPropertyChanged(nameof(NumberOfSelectedFiltersText));
    }
    
    private void LogViewDidAppear()
    {
        _analyticsLogger.LogState(ScreenName);
    }
    
    private void LogResetFilters()
    {
        _analyticsLogger.LogAction(ResetAction);
    }

    /// <summary>
    /// Joins, with commas, the names of cells that have applied values or an additional query. For
    /// example, Make and Mileage selected gives "Make,Mileage" under the All_facets parameter.
    /// </summary>
    private void LogShowSearchResultsTapped()
    {
        var activeFacets = Facets
            .SelectMany(facetGroup => facetGroup)
            .Where(facet => facet.AppliedValues.Any() || facet.AdditionalQuery.Any())
            .Select(facet => facet.FacetName);
        var joinedFacetNames = string.Join(",", activeFacets);
        var parameters = new Dictionary<string, string>
        {
            { AllFacets, joinedFacetNames }
        };
        
        _analyticsLogger.LogAction(SearchSubmitAction, parameters);
    }

    /// <summary>
    /// Tells the view which styling to use for the filter label: Loading while a count request
    /// runs, Error after a failed one, Normal otherwise.
    /// </summary>
    public enum AppliedFiltersLabelColorState
    {
        Loading,
        Error,
        Normal
    }
}
