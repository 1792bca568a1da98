/*
 * Drives the buyer home screen: a search panel with vehicle type, make and model filters and a
 * live result count on the search button, plus tracked vehicles, saved searches and an optional
 * recommended vehicles section. Filter changes write into one shared SearchQuery and then request
 * the result count again from the search service. ViewDidLoad loads all sections together, while
 * the refresh commands reload them with a separate error state for each section. Each section
 * exposes a ViewState and an observable collection of cell view models for the view to bind to.
 * Most taps are logged through the analytics logger and then passed to the settable
 * NavigationService, which must be assigned before any navigation happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using SavedSearchCellViewModel = RenleMex.BuyerApp.Core.ViewModels.Search.SavedSearchCellViewModel;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Core.ViewModels.Home
{
    /// <summary>
    /// Acts as the listener for every saved search cell it creates, so taps on those cells come
    /// back through OnSavedSearchTapped and OnDeleteTapped.
    /// </summary>
    public class HomeScreenViewModel : ViewModelBase, SavedSearchCellViewModel.ISavedSearchCellViewModelListener
    {
        /// <summary>
        /// Holds the keys and values sent to the analytics logger. StateName is also passed as the
        /// ScreenType to the make and model picker screens.
        /// </summary>
        public static class HomeAnalyticsConstants
        {
            public const string StateName = "home_screen";

            public static class Actions
            {
                public const string HomeScreenImpression = "impression";
                public const string SearchSubmit = "Search_submit";
                public const string EnterSale = "Enter_sale";
                public const string ViewAllTracked = "view_all";
                public const string SavedSearchTapped = "search_results";
                public const string NoSavedSearchesTapped = "no_results_search";
                public const string Refresh = "Refresh";
            }

            public static class Parameters
            {
                public const string Vrm = "Vrm";
                public const string SaleCode = "SaleCode";
                public const string LotNumber = "LotNumber";
                public const string TrackedLabelKey = "label";
                public const string AllFacets = "All_facets";
                public const string AllValues = "All_values";
                public const string RefreshActionType = "Action_type";
            }

            public static class Values
            {
                public const string SwipeRefresh = "Swipe";
                public const string TabRefresh = "Tab";
                public const string TrackedNoContent = "no_content";
                public const string TrackedLastTile = "last_tile";
            }

            /// <summary>
            /// Requests names the request that failed and SourceActions names what triggered it.
            /// LogError always receives one of each as its first two arguments.
            /// </summary>
            public static class Errors
            {
                public static class Requests
                {
                    public const string Tracked = "tracked_request";
                    public const string SavedSearches = "saved_searches";
                    public const string Summary = "search_summary";
                    public const string RecommendedVehicles = "recommended_vehicels";
                }

                public static class SourceActions
                {
                    public const string VehicleTypeSelected = "vehycle_type_selected";
                    public const string MakeSelected = "make_selected";
                    public const string ModelSelected = "model_selected";
                    public const string InitialLoading = "initial_loading";
                    public const string Refresh = "refresh";
                }
            }
        }

        /// <summary>
        /// Every call to this interface in the class uses ?., so a tap while NavigationService is
        /// unset still logs where logging applies, but goes nowhere.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToMakeScreen(MultiSelectFacetInput input);
            void NavigateToModelScreen(MultiSelectFacetInput input);
            void NavigateToSearchResults(SearchResultsInput input);
            void NavigateToLiveSale(LiveSaleViewInput input);
            void NavigateToTrackedVehicles();
            void NavigateToVehicleDetails(VehicleDetailsViewInput input);
            void NavigateToSearchScreen();
        }

        public HomeScreenViewModel(
            ISearchService searchService,
            IUpNextVehiclesService upNextVehiclesService,
            IAnalyticsLogger analyticsLogger,
            IAppConfiguration appConfiguration)
        {
            // The query is created here and filled below with the default vehicle type. Filter
            // selections, the count request, refresh and the search results screen all read this
            // same instance.
            _query = new SearchQuery();
            // Holds one item per vehicle type for the view model's lifetime. Each item keeps its
            // own Make and Model selection, so switching to another type and back restores what
            // was picked for that type.
            _vehicleTypeFiltersList = new List<VehicleTypeFilterItem>
            {
                new VehicleTypeFilterItem { Type = VehicleTypeFilter.Car },
                new VehicleTypeFilterItem { Type = VehicleTypeFilter.Lcv },
                new VehicleTypeFilterItem { Type = VehicleTypeFilter.CaravanAndMotorhome },
                new VehicleTypeFilterItem { Type = VehicleTypeFilter.Motorbike }
            };

            // Model starts disabled because no make is chosen yet. The make facet starts enabled,
            // since the field defaults to false, and stays so until a count below one disables it.
            _shouldDisableModelFacet = true;
            // Summary starts in Loading because the count request is part of the initial load.
            SummarySearchResultsViewState = new ViewState { CurrentState = ViewState.State.Loading };
            RecommendedVehiclesViewState = new ViewState();
            TrackedVehiclesViewState = new ViewState();
            SavedSearchesViewState = new ViewState();
            HomeViewState = new ViewState();
            RecommendedVehicleCells = new SmartObservableCollection<VehicleCellViewModel>();
            TrackedVehicleCells = new SmartObservableCollection<VehicleCellViewModel>();
            SavedSearchCells = new SmartObservableCollection<SavedSearchCellViewModel>();
            _searchService = searchService;
            _upNextVehiclesService = upNextVehiclesService;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;

            // The first entry, Car, is the default selection.
            SelectedVehicleTypeFilter = _vehicleTypeFiltersList[0];

            _query.UpdateFilterQuery(VehicleTypeKey, new List<string>
            {
                SelectedVehicleTypeFilter.VehicleTypeText
            });
            // This runs before the commands are assigned. It only works because
            // NumberOfSearchResults is still null here, so FormatShowResultsButtonText returns the
            // loading text and skips the branch that calls OpenMakeCommand.
            SearchButtonTitle = FormatShowResultsButtonText();

            // Swipe and tab refresh both run RefreshContent and differ only in the action type
            // recorded by LogRefreshAction.
            SwipeRefreshCommand = new RelayCommand(async () => await RefreshContent(HomeAnalyticsConstants.Values.SwipeRefresh));
            TabRefreshCommand = new RelayCommand(async () => await RefreshContent(HomeAnalyticsConstants.Values.TabRefresh));
            ChangeVehicleTypeCommand = new RelayCommand<VehicleTypeFilter>(OnVehicleTypeSelected);
            OpenMakeCommand = new RelayCommand(OpenMake, CanExecuteMakeCommand);
            OpenModelCommand = new RelayCommand(OpenModel, CanExecuteModelCommand);
            // Search is blocked only while the summary view state reports NoContent.
            // UpdateWithSummary sets that state for a count of zero or less.
            ViewSearchResultsCommand = new RelayCommand(OpenSearchResults, () => !SummarySearchResultsViewState.NoContent);
            TrackedVehicleTappedCommand = new RelayCommand<VehicleCellViewModel>(OnTrackedVehicleTapped);
            RecommendedVehicleTappedCommand = new RelayCommand<VehicleCellViewModel>(OnRecommendedVehicleTapped);
            NoTrackedVehicleTappedCommand = new RelayCommand(OnNoTrackedVehicleTapped);
            NoSavedSearchesTappedCommand = new RelayCommand(OnNoSavedSearchesTapped);
            LastTrackedTileTappedCommand = new RelayCommand(OnLastTrackedVehicleTapped);
            // Try again reruns the full initial load, which sets HomeViewState back to Loading. It
            // does not use the per-section refresh.
            TryAgainCommand = new RelayCommand(async () => await LoadHomeScreenSections());
        }

        public INavigationService NavigationService { get; set; }

        public string Title => string.Empty;
        public string RecommendedSectionTitle => AppResources.RecommendedSectionTitle;
        public string TrackedSectionTitle => AppResources.TrackedSectionTitle;
        public string SavedSearchSectionTitle => AppResources.SavedSearchSectionTitle;
        public string TrackedVehiclesFooterTitle => AppResources.TrackedVehiclesTitle;
        public string ViewAllButtonTitle => AppResources.ViewAllButtonTitle;

        public string SearchButtonTitle
        {
            get => _searchButtonTitle;
            set => Set(ref _searchButtonTitle, value);
        }

        public VehicleTypeFilterItem SelectedVehicleTypeFilter
        {
            get => _selectedVehicleTypeFilter;
            set => Set(ref _selectedVehicleTypeFilter, value);
        }

        /// <summary>
        /// Shows the chosen make labels joined with a comma and a space, so labels "X" and "Y" give
        /// "X, Y". With no makes it shows the plain Make caption. The value is computed, so callers
        /// raise PropertyChanged for it after changing the selection.
        /// </summary>
        public string MakeText =>
            SelectedVehicleTypeFilter.Make != null && SelectedVehicleTypeFilter.Make.Values.Any()
                ? string.Join(", ", MakeDisplayValues)
                : AppResources.Make;

        public string ModelText =>
            SelectedVehicleTypeFilter.Model != null && SelectedVehicleTypeFilter.Model.Values.Any()
                ? string.Join(", ", ModelDisplayValues)
                : AppResources.Model;

        public ViewState SummarySearchResultsViewState { get; }
        public ViewState RecommendedVehiclesViewState { get; }
        public ViewState TrackedVehiclesViewState { get; }
        public ViewState SavedSearchesViewState { get; }
        public ViewState HomeViewState { get; }

        public string NoTrackedVehiclesText => AppResources.HomeNoTrackedVehiclesText;
        public string NoTrackedVehiclesButtonText => AppResources.HomeNoTrackedVehiclesButtonText;
        public string NoSavedSearchesText => AppResources.HomeNoSavedSearchesText;
        public string NoSavedSearchesButtonText => AppResources.HomeNoSavedSearchesButtonText;
        public string SectionErrorTitle => AppResources.HomeScreenSectionErrorTitle;
        public string SectionErrorText => AppResources.HomeScreenSectionErrorMessage;

        public bool ContentRefreshing
        {
            get { return _contentRefreshing; }
            set { Set(ref _contentRefreshing, value); }
        }

        public bool ShouldDisableMakeFacet
        {
            get => _shouldDisableMakeFacet;
            set => Set(ref _shouldDisableMakeFacet, value);
        }

        public bool ShouldDisableModelFacet
        {
            get => _shouldDisableModelFacet;
            set => Set(ref _shouldDisableModelFacet, value);
        }

        /// <summary>
        /// The section is hidden when the configuration flag is off or the recommendations state
        /// reports NoContent, which is set for an empty or cancelled result. The value is computed,
        /// so UpdateWithRecommendations and the refresh failure path raise PropertyChanged for it.
        /// </summary>
        public bool ShouldDisplayRecommendationsSection =>
            _appConfiguration.RecommendedVehiclesEnabled && !RecommendedVehiclesViewState.NoContent;

        public SmartObservableCollection<VehicleCellViewModel> RecommendedVehicleCells { get; }
        public SmartObservableCollection<VehicleCellViewModel> TrackedVehicleCells { get; }
        public SmartObservableCollection<SavedSearchCellViewModel> SavedSearchCells { get; }

        public RelayCommand SwipeRefreshCommand { get; }
        public RelayCommand TabRefreshCommand { get; }
        public RelayCommand TryAgainCommand { get; }
        public RelayCommand<VehicleTypeFilter> ChangeVehicleTypeCommand { get; }
        public RelayCommand OpenMakeCommand { get; }
        public RelayCommand OpenModelCommand { get; }
        public RelayCommand ViewSearchResultsCommand { get; }
        public RelayCommand<VehicleCellViewModel> TrackedVehicleTappedCommand { get; }
        public RelayCommand<VehicleCellViewModel> RecommendedVehicleTappedCommand { get; }
        public RelayCommand NoTrackedVehicleTappedCommand { get; }
        public RelayCommand LastTrackedTileTappedCommand { get; }
        public RelayCommand NoSavedSearchesTappedCommand { get; }

        public string LoadingText => AppResources.LoadingHomeScreen;

        /// <summary>
        /// Null when no make is set. MakeText reads it only after checking Make and its values.
        /// </summary>
        private List<string> MakeDisplayValues => SelectedVehicleTypeFilter.Make?.Values.Select(it => it.DisplayLabel).ToList();
        private List<string> ModelDisplayValues => SelectedVehicleTypeFilter.Model?.Values.Select(it => it.DisplayLabel).ToList();

        /// <summary>
        /// Every assignment recomputes the button title, even when the value is unchanged.
        /// Assigning null sets the title back to the loading text.
        /// </summary>
        private int? NumberOfSearchResults
        {
            get => _numberOfSearchResults;
            set
            {
                Set(ref _numberOfSearchResults, value);
                SearchButtonTitle = FormatShowResultsButtonText();
            }
        }

        /// <summary>
        /// Caps the number of tracked tiles: with 25 timeline lots, only the first 10 become cells.
        /// </summary>
        private const int TrackedVehiclesToBeDisplayedCount = 10;
        /// <summary>
        /// These are keys into the SearchQuery filter map. LogSearchTapped sends them unchanged in
        /// the All_facets value.
        /// </summary>
        public const string VehicleTypeKey = "VehicleType";
        public const string MakeKey = "Make";
        public const string ModelKey = "Model";
        /// <summary>
        /// Sent as the lot source on every vehicle details navigation that starts from a
        /// recommended tile.
        /// </summary>
        public const string AnalyticsLotSource = "recommended-car";

        private readonly IUpNextVehiclesService _upNextVehiclesService;
        private readonly ISearchService _searchService;
        private readonly IAppConfiguration _appConfiguration;

        private readonly SearchQuery _query;
        private readonly List<VehicleTypeFilterItem> _vehicleTypeFiltersList;

        private readonly IAnalyticsLogger _analyticsLogger;

        private bool _contentRefreshing;
        private bool _shouldDisableMakeFacet;
        private bool _shouldDisableModelFacet;
        private int? _numberOfSearchResults;
        private string _searchButtonTitle;
        private VehicleTypeFilterItem _selectedVehicleTypeFilter;

        #region Analytics

        private void LogViewDidAppear()
        {
            _analyticsLogger.LogState(HomeAnalyticsConstants.StateName);
        }

        /// <summary>
        /// Builds one product entry per recommendation, with the registration lowercased and a
        /// position that starts at 1. A first tile with registration AB12CDE gives
        /// ";ab12cde;1;;;evar123=ab12cde|evar129=1". The entries are joined with commas, and the
        /// outer Join over a one-element array returns that same string. Because it reads
        /// RecommendedVehicleCells, it must run after the cells are reset.
        /// </summary>
        private void LogHomeScreenRecommendedImpression()
        {
            var formattedRecommendations = string.Join(",", RecommendedVehicleCells.Select((recommendation, index) =>
                $";{recommendation.RegistrationNumber.ToLower()};1;;;evar123={recommendation.RegistrationNumber.ToLower()}|evar129={(index + 1)}").ToList());

            var parameters = new Dictionary<string, string>
            {
                {"&&events", "event996"},
                {"&&products", string.Join(",", new []{ formattedRecommendations })},
                {"noRecommendations", RecommendedVehicleCells.Count.ToString() }
            };

            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.HomeScreenImpression, parameters);
        }

        /// <summary>
        /// Sends the filter keys joined with commas, such as "VehicleType,Make,Model", but only the
        /// first vehicle type value and no make or model values. Nothing is logged when the query
        /// has no filter map.
        /// </summary>
        private void LogSearchTapped()
        {
            if (_query?.FilterQuery == null) return;
            var filters = string.Join(",", _query.FilterQuery.Keys);
            var vehicleType = _query.FilterQuery.TryGetValue(VehicleTypeKey, out var values) && values != null && values.Any()
                ? values.First()
                : string.Empty;

            var parameters = new Dictionary<string, string>
            {
                { HomeAnalyticsConstants.Parameters.AllFacets, filters},
                { HomeAnalyticsConstants.Parameters.AllValues, vehicleType}
            };
            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.SearchSubmit, parameters);
        }

        /// <summary>
        /// Reads the sale, vehicle and lot summaries of the tapped item, so all three must be
        /// present.
        /// </summary>
        private void LogTrackedCellTapped(InventorySummary inventorySummary)
        {
            var parameters = new Dictionary<string, string>
            {
                { HomeAnalyticsConstants.Parameters.SaleCode, inventorySummary.SaleSummary.SaleCode},
                { HomeAnalyticsConstants.Parameters.Vrm, inventorySummary.VehicleSummary.RegistrationNumber},
                { HomeAnalyticsConstants.Parameters.LotNumber, inventorySummary.LotSummary.LotNumber}
            };
            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.EnterSale, parameters);
        }

        private void LogViewAllTracked(string label)
        {
            var parameters = new Dictionary<string, string>
            {
                { HomeAnalyticsConstants.Parameters.TrackedLabelKey, label }
            };
            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.ViewAllTracked, parameters);
        }

        private void LogSavedSearchTapped()
        {
            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.SavedSearchTapped);
        }

        private void LogNoSavedSearches()
        {
            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.NoSavedSearchesTapped);
        }

        private void LogRefreshAction(string actionType)
        {
            var parameters = new Dictionary<string, string>
            {
                { HomeAnalyticsConstants.Parameters.RefreshActionType, actionType }
            };

            _analyticsLogger.LogAction(HomeAnalyticsConstants.Actions.Refresh, parameters);
        }

        /// <summary>
        /// -1 is the code logged when a caller passes none. Every caller in this class passes the
        /// status code taken from the exception.
        /// </summary>
        private void LogError(string requestName,
            string sourceActionName,
            int errorCode = -1,
            string exceptionMessage = null)
        {
            _analyticsLogger.LogError(requestName, sourceActionName, errorCode, exceptionMessage);
        }

        #endregion

        #region Filters Logic

        /// <summary>
        /// Selecting the current type again returns early, so the query is not changed and no count
        /// is requested. Find returns the stored item for the new type, including any make and
        /// model chosen on it earlier.
        /// </summary>
        public void OnVehicleTypeSelected(VehicleTypeFilter vehicleTypeFilter)
        {
            if (vehicleTypeFilter == SelectedVehicleTypeFilter.Type) return;
            SelectedVehicleTypeFilter = _vehicleTypeFiltersList.Find(t => t.Type == vehicleTypeFilter);
            SetSelectedVehicleTypeValues();
        }

        private async void SetSelectedVehicleTypeValues()
        {
            // All three keys are rewritten from the new item, so a make chosen under one vehicle
            // type does not stay in the query after switching to another. An item with no make or
            // model writes an empty list for that key.
            _query.UpdateFilterQuery(VehicleTypeKey, new List<string> { SelectedVehicleTypeFilter.VehicleTypeText });
            _query.UpdateFilterQuery(MakeKey, SelectedVehicleTypeFilter.Make?.Values?.Select(it => it.DisplayLabel).ToList() ?? new List<string>());
            _query.UpdateFilterQuery(ModelKey, SelectedVehicleTypeFilter.Model?.Values?.Select(it => it.DisplayLabel).ToList() ?? new List<string>());

            RaisePropertyChanged(nameof(MakeText));
            RaisePropertyChanged(nameof(ModelText));

            OpenMakeCommand.RaiseCanExecuteChanged();
            OpenModelCommand.RaiseCanExecuteChanged();

            // Model can be opened only once the selected item has at least one make value.
            ShouldDisableModelFacet = SelectedVehicleTypeFilter.Make == null
                                      || SelectedVehicleTypeFilter.Make.Values == null
                                      || !SelectedVehicleTypeFilter.Make.Values.Any();

            OpenModelCommand.RaiseCanExecuteChanged();

            // When the item already has makes, make is enabled again, even if the previous type's
            // zero count had disabled it. With no makes, the make flag is left unchanged until
            // FormatShowResultsButtonText sets it from the new count.
            if (!ShouldDisableModelFacet)
            {
                ShouldDisableMakeFacet = false;
                OpenMakeCommand.RaiseCanExecuteChanged();
            }

            // FetchSummaryResultsAsync handles ApiException itself. The no-reauth cancellation it
            // rethrows is swallowed here, because this async void method has no caller to receive
            // it.
            try
            {
                await FetchSummaryResultsAsync(HomeAnalyticsConstants.Errors.SourceActions.VehicleTypeSelected);
            }
            catch (RequestCanceledDueToNoReauthException) { }
        }

        public void OnMakeSelected(SelectedFacet value)
        {
            SetSelectedMakeValues(value);
        }

        /// <summary>
        /// Choosing makes clears the model choice both on the item and in the query, because models
        /// are filtered by make. An empty make selection disables the model facet.
        /// </summary>
        private async void SetSelectedMakeValues(SelectedFacet value)
        {
            ShouldDisableModelFacet = !value.Values.Any();
            SelectedVehicleTypeFilter.Make = value;
            SelectedVehicleTypeFilter.Model = null;
            _query.UpdateFilterQuery(MakeKey, value.Values.Select(it => it.DisplayLabel).ToList());
            _query.UpdateFilterQuery(ModelKey, new List<string>());

            RaisePropertyChanged(nameof(MakeText));
            RaisePropertyChanged(nameof(ModelText));
            OpenModelCommand.RaiseCanExecuteChanged();

            try
            {
                // This literal matches SourceActions.MakeSelected.
                await FetchSummaryResultsAsync("make_selected");
            }
            catch (RequestCanceledDueToNoReauthException) { }
        }

        public void OnModelSelected(SelectedFacet value)
        {
            SetSelectedModelValues(value);
        }

        /// <summary>
        /// Unlike the make path, this leaves facet enablement unchanged. Only the model part of the
        /// query and ModelText change before the count is requested again.
        /// </summary>
        private async void SetSelectedModelValues(SelectedFacet value)
        {
            SelectedVehicleTypeFilter.Model = value;
            _query.UpdateFilterQuery(ModelKey, value.Values.Select(it => it.DisplayLabel).ToList());
            RaisePropertyChanged(nameof(ModelText));
            try
            {
                await FetchSummaryResultsAsync("model_selected");
            }
            catch (RequestCanceledDueToNoReauthException) { }
        }

        /// <summary>
        /// Both predicates read the flags at the moment CanExecute is queried, which is why each
        /// flag change above is followed by RaiseCanExecuteChanged on the matching command.
        /// </summary>
        private bool CanExecuteMakeCommand()
        {
            return !ShouldDisableMakeFacet;
        }

        private bool CanExecuteModelCommand()
        {
            return !ShouldDisableModelFacet;
        }

        #endregion

        #region Get data from internet

        public void ViewDidAppear()
        {
            LogViewDidAppear();
        }

        /// <summary>
        /// This is async void, so the view cannot await it. A failed load shows up as the Error
        /// state on HomeViewState.
        /// </summary>
        public async void ViewDidLoad()
        {
            await LoadHomeScreenSections();
        }

        /// <summary>
        /// Starts all section requests at once and waits for every one of them. If any rethrows,
        /// the whole screen goes to Error; otherwise it goes to Content. Exceptions that reach the
        /// catch include ApiException from tracked, saved searches and recommendations, the
        /// no-reauth cancellation from summary and saved searches, and any type the fetch methods
        /// do not catch. A summary ApiException does not reach it, because it only sets the summary
        /// state.
        /// </summary>
        private async Task LoadHomeScreenSections()
        {
            HomeViewState.CurrentState = ViewState.State.Loading;
            try
            {
                // Recommendations are requested only when enabled. Otherwise both branches run the
                // same three fetches.
                if (_appConfiguration.RecommendedVehiclesEnabled)
                {
                    await Task.WhenAll(
                        FetchSummaryResultsAsync(HomeAnalyticsConstants.Errors.SourceActions.InitialLoading),
                        FetchTrackedVehiclesAsync(),
                        FetchSavedSearches(),
                        FetchRecommendedVehiclesAsync());
                    HomeViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    await Task.WhenAll(
                        FetchSummaryResultsAsync(HomeAnalyticsConstants.Errors.SourceActions.InitialLoading),
                        FetchTrackedVehiclesAsync(),
                        FetchSavedSearches());
                    HomeViewState.CurrentState = ViewState.State.Content;
                }
            }
            catch
            {
                HomeViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Turns a call into a NetworkResponse, so a failure, including an exception thrown
        /// directly by task() itself, comes back as a value instead of an exception. RefreshContent
        /// relies on this to handle each section on its own.
        /// </summary>
        public virtual async Task<NetworkResponse<T>> DoRequest<T>(Func<Task<T>> task)
        {
            try
            {
                return NetworkResponse<T>.FromResponse(await task());
            }
            catch (Exception exception)
            {
                return NetworkResponse<T>.FromException(exception);
            }
        }

        /// <summary>
        /// Shows the loading title before the request, and on success UpdateWithSummary sets the
        /// count and the state. On ApiException the error is logged with the given source action
        /// and the count is cleared, which also sets the button title back to the loading text.
        /// </summary>
        public virtual async Task FetchSummaryResultsAsync(string analyticsSourceAction)
        {
            SetSearchButtonStateToLoading();
            try
            {
                var response = await _searchService.FetchSummaryResultsAsync(_query);
                UpdateWithSummary(response);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                throw;
            }
            catch (ApiException exception)
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.Summary, analyticsSourceAction, exception.GetApiStatusCode(), exception.Message);
                NumberOfSearchResults = null;
                SummarySearchResultsViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Cells are cleared before the request, so a failure leaves the section empty instead of
        /// showing the previous list. A cancellation is treated as no content, and a no-reauth
        /// cancellation leaves the state unchanged. An ApiException is logged and rethrown to the
        /// initial load.
        /// </summary>
        public virtual async Task FetchRecommendedVehiclesAsync()
        {
            RecommendedVehicleCells.Clear();
            try
            {
                var recommendedVehicles = await _upNextVehiclesService.FetchRecommendationVehiclesAsync(CancellationToken.None);
                UpdateWithRecommendations(recommendedVehicles);
            }
            catch (RequestCanceledDueToNoReauthException) {}
            catch (OperationCanceledException)
            {
                RecommendedVehiclesViewState.CurrentState = ViewState.State.NoContent;
            }
            catch (ApiException exception)
            {
                 LogError(HomeAnalyticsConstants.Errors.Requests.RecommendedVehicles, HomeAnalyticsConstants.Errors.SourceActions.InitialLoading, exception.GetApiStatusCode(), exception.Message);
                 throw;
            }
        }

        /// <summary>
        /// The fetched value is not used, because UpdateWithInventory reads TimelineLots from the
        /// service. That read must therefore happen only after this fetch completes. A cancellation
        /// leaves the section cleared with its state unchanged.
        /// </summary>
        public virtual async Task FetchTrackedVehiclesAsync()
        {
            TrackedVehicleCells.Clear();
            try
            {
                await _upNextVehiclesService.FetchUpNextInventoryAsync(CancellationToken.None);
                UpdateWithInventory();
            }
            catch (RequestCanceledDueToNoReauthException) {}
            catch (OperationCanceledException) { }
            catch (ApiException exception)
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.Tracked, HomeAnalyticsConstants.Errors.SourceActions.InitialLoading, exception.GetApiStatusCode(), exception.Message);
                throw;
            }
        }

        /// <summary>
        /// No cells are cleared here, so after a failure the previous saved search cells remain.
        /// Both the no-reauth cancellation and ApiException pass on to the caller.
        /// </summary>
        public virtual async Task FetchSavedSearches()
        {
            try
            {
                var response = await _searchService.FetchSavedSearchesAsync();
                UpdateWithSavedSearches(response);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                throw;
            }
            catch (ApiException exception)
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.SavedSearches, HomeAnalyticsConstants.Errors.SourceActions.InitialLoading, exception.GetApiStatusCode(), exception.Message);
                throw;
            }
        }

        /// <summary>
        /// The ContentRefreshing flag drops a second refresh while one is running. All four
        /// requests start before anything is awaited, so they run at the same time. Each result is
        /// then either applied or turned into an error for its own section. Unlike the initial
        /// load, this never changes HomeViewState, so a failed refresh shows section errors on the
        /// screen already displayed.
        /// </summary>
        public virtual async Task RefreshContent(string actionTypeKey)
        {
            if (ContentRefreshing) return;
            ContentRefreshing = true;
            SetSearchButtonStateToLoading();
            LogRefreshAction(actionTypeKey);
            // Uses the shared query, so the refreshed count follows the current vehicle type, make
            // and model.
            var searchSummaryTask = DoRequest(() => _searchService.FetchSummaryResultsAsync(_query));
            var inventoryTask = DoRequest(() => _upNextVehiclesService.FetchUpNextInventoryAsync(CancellationToken.None));
            var savedSearchTask = DoRequest(() => _searchService.FetchSavedSearchesAsync());
            var recommendedVehiclesTask = DoRequest(() => _upNextVehiclesService.FetchRecommendationVehiclesAsync(CancellationToken.None));

            try
            {
                if (_appConfiguration.RecommendedVehiclesEnabled)
                {
                    await Task.WhenAll(new Task[] { searchSummaryTask, inventoryTask, savedSearchTask, recommendedVehiclesTask });
                }
                else
                {
                    await Task.WhenAll(new Task[] { searchSummaryTask, inventoryTask, savedSearchTask });
                }
            }
            catch (Exception) { }

            // Read only after the await above: DoRequest turns every failure into a
            // NetworkResponse, so each task ends up completed and .Result does not block. The
            // recommendations request is started even when recommendations are disabled, so it is
            // awaited here. Its result is still applied, and ShouldDisplayRecommendationsSection
            // then hides the section through the configuration flag.
            var recommendedVehicles = await recommendedVehiclesTask;

            // On success, UpdateWithRecommendations raises ShouldDisplayRecommendationsSection
            // itself. The failure branch raises it explicitly.
            if (!recommendedVehicles.HasException)
            {
                UpdateWithRecommendations(recommendedVehicles.Response);
            }
            else
            {
                // A cancellation counts as no content rather than an error, as in
                // FetchRecommendedVehiclesAsync. Any other failure is logged with the refresh
                // source action.
                if (recommendedVehicles.Exception is OperationCanceledException)
                {
                    RecommendedVehiclesViewState.CurrentState = ViewState.State.NoContent;
                }
                else
                {
                    LogError(HomeAnalyticsConstants.Errors.Requests.RecommendedVehicles, HomeAnalyticsConstants.Errors.SourceActions.Refresh, recommendedVehicles.Exception.GetApiStatusCode(), recommendedVehicles.Exception.Message);
                    RecommendedVehiclesViewState.CurrentState = ViewState.State.Error;
                }
                RaisePropertyChanged(nameof(ShouldDisplayRecommendationsSection));
            }

            // The inventory response is checked only for failure. On success, the cells are built
            // from the service's TimelineLots.
            var inventory = inventoryTask.Result;
            if (!inventory.HasException)
            {
                UpdateWithInventory();
            }
            else
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.Tracked, HomeAnalyticsConstants.Errors.SourceActions.Refresh, inventory.Exception.GetApiStatusCode(), inventory.Exception.Message);
                TrackedVehiclesViewState.CurrentState = ViewState.State.Error;
            }

            // A failure keeps the existing saved search cells and only switches the state to
            // Error.
            var searchFacets = savedSearchTask.Result;
            if (!searchFacets.HasException)
            {
                UpdateWithSavedSearches(searchFacets.Response);
            }
            else
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.SavedSearches, HomeAnalyticsConstants.Errors.SourceActions.Refresh, searchFacets.Exception.GetApiStatusCode(), searchFacets.Exception.Message);
                SavedSearchesViewState.CurrentState = ViewState.State.Error;
            }

            // Applied last. The failure path matches FetchSummaryResultsAsync: it clears the
            // count, which resets the button title, and sets the summary state to Error.
            var searchSummary = searchSummaryTask.Result;
            if (!searchSummary.HasException)
            {
                UpdateWithSummary(searchSummary.Response);
            }
            else
            {
                LogError(HomeAnalyticsConstants.Errors.Requests.Summary, HomeAnalyticsConstants.Errors.SourceActions.Refresh, searchSummary.Exception.GetApiStatusCode(), searchSummary.Exception.Message);
                NumberOfSearchResults = null;
                SummarySearchResultsViewState.CurrentState = ViewState.State.Error;
            }
            // Cleared only after every section has been applied, which lets the next refresh pass
            // the guard at the top.
            ContentRefreshing = false;
        }

        /// <summary>
        /// Passes the last stored count, or 0 when there is none, together with the shared query to
        /// the results screen.
        /// </summary>
        private void OpenSearchResults()
        {
            LogSearchTapped();
            var analyticsParams = new SearchResultsInput(NumberOfSearchResults ?? 0,
                _query,
                "Search_results",
                null,
                true);
            NavigationService?.NavigateToSearchResults(analyticsParams);
        }

        /// <summary>
        /// Builds a separate query from the selected item instead of reusing the shared one. It
        /// carries the vehicle type, the chosen makes and any chosen models.
        /// </summary>
        private void OpenModel()
        {
            var searchQuery = new SearchQuery();
            searchQuery.UpdateFilterQuery(VehicleTypeKey, new List<string> { SelectedVehicleTypeFilter.VehicleTypeText });

            if (SelectedVehicleTypeFilter.Make != null)
            {
                searchQuery.UpdateFilterQuery(MakeKey, SelectedVehicleTypeFilter.Make.Values.Select(t => t.DisplayLabel).ToList());
            }

            if (SelectedVehicleTypeFilter.Model != null)
            {
                searchQuery.UpdateFilterQuery(ModelKey, SelectedVehicleTypeFilter.Model.Values.Select(t => t.DisplayLabel).ToList());
            }

            var multiSelectFacetArguments = new MultiSelectFacetInput
            {
                Key = ModelKey,
                IsGrouped = true,
                SearchQuery = searchQuery,
                Name = AppResources.Model,
                ScreenType = HomeAnalyticsConstants.StateName,
                SortOptions = new List<string>()
            };

            NavigationService?.NavigateToModelScreen(multiSelectFacetArguments);
        }

        /// <summary>
        /// Works like OpenModel, but sends no model key and turns on alphabetical grouping.
        /// </summary>
        private void OpenMake()
        {
            var searchQuery = new SearchQuery();
            searchQuery.UpdateFilterQuery(VehicleTypeKey, new List<string> { SelectedVehicleTypeFilter.VehicleTypeText });


            if (SelectedVehicleTypeFilter.Make != null)
            {
                searchQuery.UpdateFilterQuery(MakeKey, SelectedVehicleTypeFilter.Make.Values.Select(value => value.DisplayLabel).ToList());
            }

            var multiSelectFacetArguments = new MultiSelectFacetInput
            {
                Key = MakeKey,
                IsGrouped = true,
                HasAlphabeticalGrouping = true,
                SearchQuery = searchQuery,
                Name = AppResources.Make,
                ScreenType = HomeAnalyticsConstants.StateName,
                SortOptions = new List<string>()
            };

            NavigationService?.NavigateToMakeScreen(multiSelectFacetArguments);
        }

        /// <summary>
        /// Picks the title from the count: null gives the loading text, zero or less gives the
        /// no-results text, 1 gives the singular text, and anything above 1 fills the plural
        /// format. For 1234, the n0 format gives "1,234" in a culture that uses commas.
        /// </summary>
        private string FormatShowResultsButtonText()
        {
            if (NumberOfSearchResults.HasValue)
            {
                var numberOfSearchResultsString = $"{NumberOfSearchResults:n0}";
                // Formatting also has a side effect: a count below one disables the make facet,
                // and any later positive count enables it again.
                ShouldDisableMakeFacet = NumberOfSearchResults < 1;
                OpenMakeCommand.RaiseCanExecuteChanged();

                if (NumberOfSearchResults > 1)
                {
                    return string.Format(
                        SelectedVehicleTypeFilter.SearchButtonPluralText,
                        numberOfSearchResultsString);
                }

                if (NumberOfSearchResults == 1)
                {
                    return SelectedVehicleTypeFilter.SearchButtonSingularText;
                }

                return AppResources.HomeSearchButtonNoResultsAvailableTitle;
            }

            return SelectedVehicleTypeFilter.SearchButtonLoadingText;
        }

        private void OnNoTrackedVehicleTapped()
        {
            LogViewAllTracked(HomeAnalyticsConstants.Values.TrackedNoContent);
            NavigationService?.NavigateToTrackedVehicles();
        }

        private void OnNoSavedSearchesTapped()
        {
            LogNoSavedSearches();
            NavigationService?.NavigateToSearchScreen();
        }

        private void OnLastTrackedVehicleTapped()
        {
            LogViewAllTracked(HomeAnalyticsConstants.Values.TrackedLastTile);
            NavigationService?.NavigateToTrackedVehicles();
        }

        /// <summary>
        /// Unlike a tracked tap, this logs no analytics action.
        /// </summary>
        private void OnRecommendedVehicleTapped(VehicleCellViewModel model)
        {
            var recommendedVehicleDetails = new VehicleDetailsViewInput
            {
                RegistrationNumber = model.RegistrationNumber,
                Description = model.VehicleDescription,
                AnalyticsLotSource = AnalyticsLotSource
            };

            NavigationService?.NavigateToVehicleDetails(recommendedVehicleDetails);
        }

        /// <summary>
        /// Logs before navigating. The live sale input is filled entirely from the tapped item's
        /// sale summary.
        /// </summary>
        private void OnTrackedVehicleTapped(VehicleCellViewModel cellViewModel)
        {
            LogTrackedCellTapped(cellViewModel.InventorySummary);

            var liveSaleInput = new LiveSaleViewInput
            {
                SaleCode = cellViewModel.InventorySummary.SaleSummary.SaleCode,
                LolSaleCode = cellViewModel.InventorySummary.SaleSummary.LolSaleCode,
                SaleName = cellViewModel.InventorySummary.SaleSummary.SaleTypeName,
                SaleLocation = cellViewModel.InventorySummary.SaleSummary.SaleLocation,
                HallName = cellViewModel.InventorySummary.SaleSummary.HallName
            };

            NavigationService?.NavigateToLiveSale(liveSaleInput);
        }

        /// <summary>
        /// Reset replaces the collection contents in a single call. The impression is logged only
        /// for a non-empty list, and only after the reset, because it reads the cells.
        /// </summary>
        private void UpdateWithRecommendations(List<Api.Data.BuyerApi.RecommendedVehicle> recommendedVehicles)
        {
            var recommendedVehicleCellViewModels = recommendedVehicles
                .Select(recommendedVehicleViewModel => new VehicleCellViewModel(recommendedVehicleViewModel))
                .ToList();
            RecommendedVehicleCells.Reset(recommendedVehicleCellViewModels);

            if (!recommendedVehicleCellViewModels.Any())
            {
                RecommendedVehiclesViewState.CurrentState = ViewState.State.NoContent;
            }
            else
            {
                LogHomeScreenRecommendedImpression();
                RecommendedVehiclesViewState.CurrentState = ViewState.State.Content;
            }
            RaisePropertyChanged(nameof(ShouldDisplayRecommendationsSection));
        }

        /// <summary>
        /// A count of zero or less gives NoContent, which the predicate of ViewSearchResultsCommand
        /// checks.
        /// </summary>
        private void UpdateWithSummary(SearchSummaryResults summaryResults)
        {
            NumberOfSearchResults = summaryResults.Count;
            SummarySearchResultsViewState.CurrentState = summaryResults.Count <= 0
                ? ViewState.State.NoContent
                : ViewState.State.Content;
        }

        /// <summary>
        /// Cells come from the service's TimelineLots rather than from a passed response, and are
        /// capped at TrackedVehiclesToBeDisplayedCount.
        /// </summary>
        private void UpdateWithInventory()
        {
            var trackedCells = _upNextVehiclesService.TimelineLots
                .Take(TrackedVehiclesToBeDisplayedCount)
                .Select(trackedVehicle => new VehicleCellViewModel(trackedVehicle, null, null))
                .ToList();

            TrackedVehicleCells.Reset(trackedCells);

            if (!trackedCells.Any())
            {
                TrackedVehiclesViewState.CurrentState = ViewState.State.NoContent;
            }
            else
            {
                TrackedVehiclesViewState.CurrentState = ViewState.State.Content;
            }
        }

        /// <summary>
        /// Each cell gets this view model as its listener. The state ends as NoContent for an empty
        /// list and Content otherwise.
        /// </summary>
        private void UpdateWithSavedSearches(SavedSearches savedSearches)
        {
            var models = savedSearches.Items
                .Select(savedSearch => new SavedSearchCellViewModel(savedSearch, this)).ToList();

            SavedSearchCells.Reset(models);
            SavedSearchesViewState.CurrentState = ViewState.State.Content;
            RaisePropertyChanged(nameof(SavedSearchCells));

            if (!models.Any())
            {
                SavedSearchesViewState.CurrentState = ViewState.State.NoContent;
            }
            else
            {
                SavedSearchesViewState.CurrentState = ViewState.State.Content;
            }
        }

        /// <summary>
        /// Sets the title directly without clearing NumberOfSearchResults, so the previous count
        /// stays stored while the request is in progress.
        /// </summary>
        private void SetSearchButtonStateToLoading()
        {
            SummarySearchResultsViewState.CurrentState = ViewState.State.Loading;
            SearchButtonTitle = SelectedVehicleTypeFilter.SearchButtonLoadingText;
        }

        public void OnDeleteTapped(SavedSearchCellViewModel model)
        {
        }

        /// <summary>
        /// A null cell is ignored. Otherwise the saved search URL, not the shared query, decides
        /// which results are shown.
        /// </summary>
        public void OnSavedSearchTapped(SavedSearchCellViewModel model)
        {
            if (model == null) return;
            LogSavedSearchTapped();

            var analyticsParams = new SearchResultsInput(model.SavedSearch.Url, true, "Search_results", null, true);
            NavigationService?.NavigateToSearchResults(analyticsParams);
        }

        #endregion
    }
}
