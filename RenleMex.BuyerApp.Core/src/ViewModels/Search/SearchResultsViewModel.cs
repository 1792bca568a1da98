/*
 * Drives a paged list of vehicle search results. It loads the first page from either a URL or a
 * cloned search query, appends more pages as the list is scrolled, and turns taps on cells and on
 * the sort, filter and save buttons into NavigationService calls and analytics events. Input must
 * be set before ViewDidLoad or ViewWillAppear, since both read it. _lastSearchResults holds the
 * latest page and feeds the header text, HasLoadedAllVehicles, the sort options and the next-page
 * request. Two flags and a cancellation source keep first-page and next-page loads from
 * overlapping. Tracking and note events update matching cells from construction until SafeDispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight.Command;
using Microsoft.IdentityModel.Tokens;
using IVehicleDetailsNavigationService = RenleMex.BuyerApp.Core.Views.Navigation.IVehicleDetailsNavigationService;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    /// <summary>
    /// Cells call back into this class through the listener interface, passing themselves and an
    /// analytics value. Most handlers log an action built from the cell's SearchResultsItem and
    /// then navigate if NavigationService is set; the notes and carousel taps navigate without
    /// logging.
    /// </summary>
    public class SearchResultsViewModel : GalaSoft.MvvmLight.ViewModelBase,
        SearchResultsVehicleCellViewModel.ISearchResultsVehicleCellViewModellListener,
        ISafeDisposable
    {
        /// <summary>
        /// Every call site uses NavigationService?., so while no service is assigned, taps that
        /// would navigate do nothing.
        /// </summary>
        public interface INavigationService :
            IVehicleDetailsNavigationService,
            IVehicleDetailsReportNavigationService,
            IVehicleNoteNavigationService
        {
            void NavigateToSortOptions();

            void NavigateToSaveSearch(SaveSearchViewModel.SaveSearchInput input);

            void NavigateToEditFilters(EditFiltersInput input);

            void DisplaySavedSearchConfirmation(string saveSearchMessage);

            void NavigateToSpecCheck(VehicleDetails.HpiInput input);
            
            void NavigateToEVDetails(VehicleDetails.EVBatteryGradeDetailsViewModel.Input input);
        }

        /// <summary>
        /// Event names and parameter keys handed to IAnalyticsLogger; changing a value changes what
        /// is recorded under that name.
        /// </summary>
        public static class SearchResultsAnalyticsConstants
        {
            /// <summary>
            /// Action names passed to LogAction by the Log* helpers below.
            /// </summary>
            public static class Actions
            {
                public const string ConditionReportActionName = "Cond_report";
                public const string MechanicalReportActionName = "Mech_report";
                public const string BatteryReportActionName = "ev_battery_overlay";
                public const string HpiSpecTappedActionName = "Hpi_spec_check";
                public const string TrackActionName = "Track";
                public const string UntrackActionName = "Untrack";
                public const string LoadingMoreActionName = "Loading_more";
                public const string CreateSavedSearchActionName = "Save_search";
                public const string SortByActionName = "Sort_by";
            }

            public static class Parameters
            {
                public const string AllFacets = "All_facets";
                public const string Campaign = "&&campaign";
                public const string Vrm = "VRM";
                public const string CondGrade = "CondGrade";
                public const string VehicleType = "vehicle-type";
                public const string LotNumber = "LotNumber";
                public const string SaleCode = "SaleCode";
                public const string HpiSpecFlag = "HpiSpecFlag";
                public const string HpiSpecRating = "HpiSpecRating";
                public const string HpiVehicleBasePrice = "HpiVehicleBasePrice";
                public const string HpiOptionalEquipmentPrice = "HpiOptionalEquipmentPrice";
                public const string HpiTotalVehiclePrice = "HpiTotalVehiclePrice";
                public const string BatteryGrade = "batteryGrade";
                public const string VehicleCount = "VehicleCount";
                public const string MechReportCombo = "MechReportCombo";
                public const string ECategory = "e_category";
                public const string EAction = "e_action";
            }
            
            /// <summary>
            /// Values for HpiSpecFlag, and the category and action sent with the battery report
            /// event.
            /// </summary>
            public static class Values
            {
                public const string HpiAvailable = "hpi-available";
                public const string HpiIsNotAvailable = "hpi-is-not-available";
                public const string Button = "button";
                public const string Open = "open";
            }
        }

        private readonly ISearchService _searchService;
        private readonly ITrackingService _trackingService;
        private readonly IVehicleNoteService _noteService;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IAppConfiguration _appConfiguration;
        /// <summary>
        /// Kept only so the getter can return it; navigation happens in the SelectedItem setter.
        /// </summary>
        private SearchResultsVehicleCellViewModel _selectedItem;

        /// <summary>
        /// True for the whole of a first-page load. FetchNextPageAsync returns early while it is
        /// set, so no page is appended to a list that is being rebuilt.
        /// </summary>
        private bool _isFirstPageRequestInProgress;
        /// <summary>
        /// Stops next-page requests from overlapping, for example when repeated scroll-to-bottom
        /// calls arrive while one request is still awaiting.
        /// </summary>
        private bool _isNextPageRequestInProgress;
        /// <summary>
        /// Bound to the footer. It is true after a next-page ApiException and stays so until the
        /// next attempt starts.
        /// </summary>
        private bool _hasPaginationError;
        private bool _shouldDisplaySaveSearchButton;
        private bool _shouldDisplaySortOptions;
        private bool _isSavedSearch;
        /// <summary>
        /// Replaced by every successful first-page and next-page load, and passed back to the
        /// service to ask for the page after it.
        /// </summary>
        private SearchResults _lastSearchResults;
        private Views.Navigation.SearchResultsInput _input;
        /// <summary>
        /// Display values from the last filter edit, handed back to the edit-filters screen; starts
        /// empty.
        /// </summary>
        private Dictionary<string, string> _appliedFiltersValues;

        /// <summary>
        /// Created anew for each next-page request; FetchFirstResultsPageAsync cancels it so a
        /// pending page request is told to stop when the list is reset.
        /// </summary>
        private CancellationTokenSource _paginationRequestCancellationToken;

        /// <summary>
        /// Set only when a view appearance produces a non-empty facet list, so an empty result
        /// keeps the earlier value. It is forwarded to vehicle details on selection.
        /// </summary>
        private string AllFacetsAnalytics { get; set; }

        #region Analytics

        /// <summary>
        /// Logs the screen state under the input's screen name: the input's analytics parameters,
        /// plus the facet list and the campaign id when each is present.
        /// </summary>
        private void LogViewWillAppear()
        {
            var state = Input.AnalyticsParameters ?? new Dictionary<string, string>();

            var allFacetsValues = CreateAllFacetsValues();
            if (!allFacetsValues.IsNullOrEmpty())
            {
                state[SearchResultsAnalyticsConstants.Parameters.AllFacets] = allFacetsValues;
                AllFacetsAnalytics = allFacetsValues;
            }
            AppCampaignIfNeeded(state);

            _analyticsLogger.LogState(_input.AnalyticsScreenName, state);
        }

        /// <summary>
        /// Only saved-search URLs are inspected. The CID value looked up in the parsed URL text is
        /// stored under the Campaign key, and nothing is added when it is absent.
        /// </summary>
        private void AppCampaignIfNeeded(Dictionary<string, string> state)
        {
            if (Input.IsSavedSearchUrl)
            {
                var queryStringDictionary = HttpUtility.ParseQueryString(Input.Url);
                var cid = queryStringDictionary.Get("CID");
                if (cid != null)
                {
                    state[SearchResultsAnalyticsConstants.Parameters.Campaign] = cid;
                }
            }
        }

        /// <summary>
        /// Each Log*Action helper for a cell starts from the same per-vehicle parameters and adds
        /// MechReportCombo. Add does not throw here because CreateVehicleDetailsParameters never
        /// sets that key.
        /// </summary>
        private void LogHpiSpecCheckTappedAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.HpiSpecTappedActionName, state);
        }
        
        private void LogConditionReportTappedAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.ConditionReportActionName, state);
        }
        
        private void LogMechanicalReportTappedAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.MechanicalReportActionName, state);
        }

        /// <summary>
        /// Only this event also carries the category and action keys.
        /// </summary>
        private void LogBatteryReportTappedAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            state.Add(SearchResultsAnalyticsConstants.Parameters.ECategory, SearchResultsAnalyticsConstants.Values.Button);
            state.Add(SearchResultsAnalyticsConstants.Parameters.EAction, SearchResultsAnalyticsConstants.Values.Open);
            
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.BatteryReportActionName, state);
        }

        private void LogUntrackAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.UntrackActionName, state);
        }

        private void LogTrackAction(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            var state = CreateVehicleDetailsParameters(searchCellViewModel.SearchResultsItem);
            state.Add(SearchResultsAnalyticsConstants.Parameters.MechReportCombo, analyticsMechReportValue);
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.TrackActionName, state);
        }

        /// <summary>
        /// VehicleCount is the number of cells already listed before the next page is requested,
        /// e.g. 40 after two pages of 20.
        /// </summary>
        private void LogLoadingMoreAction()
        {
            var state = new Dictionary<string, string> {{ SearchResultsAnalyticsConstants.Parameters.VehicleCount, $"{VehicleList.Count}" }};
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.LoadingMoreActionName, state);
        }

        private void LogCreateSavedSearchAction()
        {
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.CreateSavedSearchActionName);
        }

        /// <summary>
        /// Logs the option's display name, not its key.
        /// </summary>
        private void LogSortApplied(string sortValue)
        {
            _analyticsLogger.LogAction(SearchResultsAnalyticsConstants.Actions.SortByActionName, new Dictionary<string, string> { { "SortOptionName", sortValue } });
        }

        /// <summary>
        /// Builds the base analytics parameters for one vehicle. HpiSpecFlag is always present. The
        /// battery grade entry comes from the extension applied to a possibly null grade, so a
        /// vehicle without AdditionalInformation still gets that key.
        /// </summary>
        private Dictionary<string, string> CreateVehicleDetailsParameters(SearchResultsItem vehicle)
        {
            var parameters = new Dictionary<string, string>
            {
                { SearchResultsAnalyticsConstants.Parameters.Vrm, vehicle.Vrm },
                { SearchResultsAnalyticsConstants.Parameters.VehicleType, vehicle.VehicleType },
                { SearchResultsAnalyticsConstants.Parameters.SaleCode, vehicle.SaleCode },
                { SearchResultsAnalyticsConstants.Parameters.LotNumber, vehicle.LotNumber },
                { SearchResultsAnalyticsConstants.Parameters.CondGrade, vehicle.Grade },
                { SearchResultsAnalyticsConstants.Parameters.BatteryGrade, (vehicle.AdditionalInformation?.EVBatteryGrade).GetBatteryGradeAnalyticsValue() },
                { SearchResultsAnalyticsConstants.Parameters.HpiSpecFlag, vehicle?.Hpi != null
                    ? SearchResultsAnalyticsConstants.Values.HpiAvailable 
                    : SearchResultsAnalyticsConstants.Values.HpiIsNotAvailable },
            };
            if (vehicle.Hpi != null)
            {
                // These four entries exist only when Hpi is present. They use the invariant
                // culture, so a price of 1234.5 is sent as "1234.50" and a rating of 3.46 as "3.5"
                // whatever the device locale.
                parameters.Add(SearchResultsAnalyticsConstants.Parameters.HpiSpecRating,
                    vehicle.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add(SearchResultsAnalyticsConstants.Parameters.HpiVehicleBasePrice,
                    vehicle.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add(SearchResultsAnalyticsConstants.Parameters.HpiOptionalEquipmentPrice,
                    vehicle.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add(SearchResultsAnalyticsConstants.Parameters.HpiTotalVehiclePrice,
                    vehicle.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            return parameters;
        }

        /// <summary>
        /// For a saved search with a URL, the facet names come from the URL's bq parameter and are
        /// joined with ", ". Otherwise the FilterQuery keys are joined with a bare ",". With
        /// neither, the result is empty and LogViewWillAppear adds no AllFacets entry.
        /// </summary>
        private string CreateAllFacetsValues()
        {
            if (_isSavedSearch && _input.HasUrl)
            {
                return ExtractFacetsFromUrl(_input.Url);
            }
            else if (_input.SearchQuery?.FilterQuery != null && !_input.SearchQuery.FilterQuery.IsNullOrEmpty())
            {
                return string.Join(",", _input.SearchQuery.FilterQuery.Keys);
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Splits bq on '|' and keeps the trimmed text before ':' of each piece that has exactly
        /// one colon. For "make:Ford|fuel:Diesel|x" the result is "make, fuel"; a piece like
        /// "a:b:c" is also skipped. new Uri throws UriFormatException if the string is not an
        /// absolute URI.
        /// </summary>
        private string ExtractFacetsFromUrl(string str)
        {
            var uri = new Uri(str);
            var queryParams = HttpUtility.ParseQueryString(uri.Query);
            var bq = queryParams["bq"];

            if (string.IsNullOrEmpty(bq))
                return string.Empty;

            var result = new List<string>();
            var filters = bq.Split('|');
            foreach (var filter in filters)
            {
                var parts = filter.Split(':');
                if (parts.Length == 2)
                {
                    var key = parts[0].Trim();
                    result.Add(key);
                }
            }

            return string.Join(", ", result);
        }

        #endregion

        /// <summary>
        /// Creates the collections and commands, then subscribes to six tracking events and the
        /// note event. Those subscriptions keep this instance referenced by the services until
        /// SafeDispose removes them.
        /// </summary>
        public SearchResultsViewModel(
            ISearchService searchService, 
            ITrackingService trackingService,
            IVehicleNoteService noteService,
            IAnalyticsLogger analyticsLogger,
            IAppConfiguration appConfiguration)
        {
            _appConfiguration = appConfiguration;
            _searchService = searchService;
            _trackingService = trackingService;
            _noteService = noteService;
            _analyticsLogger = analyticsLogger;

            VehicleList = new SmartObservableCollection<SearchResultsVehicleCellViewModel>();

            SortOptions = new SmartObservableCollection<SortOptionCellViewModel>();

            SortButtonCommand = new RelayCommand(OnSortButtonTapped);

            FilterButtonCommand = new RelayCommand(OnFilterButtonTapped);

            SortOptionSelectedCommand = new RelayCommand<SortOptionCellViewModel>(OnSortOptionSelected);

            // The async lambdas become async void delegates, so each retry command returns before
            // its load finishes; the fetch methods handle their own expected errors.
            RetryLoadingSearchResultsCommand = new RelayCommand(async () => { await FetchFirstResultsPageAsync(); });

            RetryLoadingPageCommand = new RelayCommand(async () => { await FetchNextPageAsync(); });

            // Disabled once the search is saved; the IsSavedSearch setter raises CanExecuteChanged
            // so the button follows.
            SaveSearchCommand = new RelayCommand(OnSaveSearchButtonTapped, () => !IsSavedSearch);

            ViewState = new ViewState();

            _trackingService.TrackTriggered += TrackTriggered;
            _trackingService.TrackError += TrackError;
            _trackingService.TrackSuccessful += TrackSuccessful;
            _trackingService.UntrackTriggered += UntrackTriggered;
            _trackingService.UntrackError += UntrackError;
            _trackingService.UntrackSuccessful += UntrackSuccessful;

            _noteService.NoteUpdated += NoteUpdated;

            _appliedFiltersValues = new Dictionary<string, string>();
        }

        public string Title => AppResources.SearchResultsTitle;

        public string FilterButtonTitle => AppResources.FilterButtonTitle;

        public SmartObservableCollection<SearchResultsVehicleCellViewModel> VehicleList { get; }

        /// <summary>
        /// Filter editing is offered only for an unsaved search that has free text.
        /// </summary>
        public bool ShouldDisplayFilterButton => IsSavedSearch == false && !string.IsNullOrEmpty(Input.SearchQuery?.FreeTextQuery);

        public bool ShouldDisplaySaveSearchButton
        {
            get => _shouldDisplaySaveSearchButton;

            set => Set(ref _shouldDisplaySaveSearchButton, value);
        }

        public SmartObservableCollection<SortOptionCellViewModel> SortOptions { get; }

        #region Input

        /// <summary>
        /// Setting Input refreshes the saved-search flag and sort-option visibility. The save
        /// button is only ever switched on here, so an input with no query and no saved URL keeps
        /// whatever value an earlier input left.
        /// </summary>
        public Views.Navigation.SearchResultsInput Input
        {
            get => _input;
            set 
            {
                _input = value;

                IsSavedSearch = _input.IsSavedSearchUrl;
                ShouldDisplaySortOptions = _input.ShouldDisplaySortOptions;

                if (_input.SearchQuery?.HasValue == true || IsSavedSearch)
                {
                    ShouldDisplaySaveSearchButton = true;
                }
            } 
        }

        #endregion

        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// Every non-null assignment navigates to vehicle details, even if the same cell is
        /// assigned again; OnCarouselImagesTapped goes through this setter.
        /// </summary>
        public SearchResultsVehicleCellViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                HandleVehicleSelection(_selectedItem);
            }
        }

        public ViewState ViewState { get; }

        #region View strings

        public string LoadingText => AppResources.LoadingSearchResults;

        public string NoVehiclesFoundText => AppResources.NoSearchResults;

        /// <summary>
        /// Empty until a page has loaded. A total of 0 or 1 uses the singular text, and larger
        /// totals are formatted through TotalResults.
        /// </summary>
        public string HeaderLeftLabelText
        {
            get
            {
                if (_lastSearchResults == null)
                {
                    return string.Empty;
                }
                else if (_lastSearchResults.TotalResults <= 1)
                {
                    return string.Format(AppResources.SearchResultsHeaderLabelSingular);
                }
                else
                {
                    return string.Format(AppResources.SearchResultsHeaderLabelPlural, TotalResults);
                }
            }
        }

        /// <summary>
        /// n0 groups thousands by the current culture and shows no decimals, e.g. 12345 becomes
        /// "12,345" in an English culture.
        /// </summary>
        public string TotalResults => _lastSearchResults == null ? string.Empty : $"{_lastSearchResults.TotalResults:n0}";

        public string SortButtonTitle => AppResources.SortButtonTitle;

        public string SavedSearchMessage => AppResources.SavedSearchMessage;

        #endregion

        #region Commands

        public RelayCommand SortButtonCommand { get; }

        public RelayCommand FilterButtonCommand { get; }

        public RelayCommand RetryLoadingSearchResultsCommand { get; }

        public RelayCommand RetryLoadingPageCommand { get; }

        public RelayCommand<SortOptionCellViewModel> SortOptionSelectedCommand { get; }

        public RelayCommand SaveSearchCommand { get; }

        #endregion

        /// <summary>
        /// False until a page has loaded, and false while the latest page still has a next-page
        /// link.
        /// </summary>
        public bool HasLoadedAllVehicles => _lastSearchResults != null && !_lastSearchResults.HasNextPageLink();

        public bool HasPaginationError
        {
            get => _hasPaginationError;
            set => Set(ref _hasPaginationError, value);
        }

        /// <summary>
        /// Set raises PropertyChanged only when the value changes, but CanExecuteChanged is raised
        /// on every assignment.
        /// </summary>
        public bool IsSavedSearch
        {
            get => _isSavedSearch;
            set
            {
                Set(ref _isSavedSearch, value);
                SaveSearchCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ShouldDisplaySortOptions
        {
            get => _shouldDisplaySortOptions;
            set => Set(ref _shouldDisplaySortOptions, value);
        }

        #region Footer properties

        public string FooterLoadingLabelText => AppResources.LoadingMoreFooterText;

        public string FooterErrorLabelText => AppResources.GenericErrorMessage;

        public string FooterRetryButtonText => AppResources.TryAgain;

        #endregion

        #region Navigation

        #region ISafeDisposable

        /// <summary>
        /// Removes every subscription the constructor made. Until it is called, tracking and note
        /// events keep updating cells in VehicleList.
        /// </summary>
        public void SafeDispose()
        {
            _trackingService.TrackTriggered -= TrackTriggered;
            _trackingService.TrackError -= TrackError;
            _trackingService.TrackSuccessful -= TrackSuccessful;
            _trackingService.UntrackTriggered -= UntrackTriggered;
            _trackingService.UntrackError -= UntrackError;
            _trackingService.UntrackSuccessful -= UntrackSuccessful;
            _noteService.NoteUpdated -= NoteUpdated;
        }

        #endregion

        /// <summary>
        /// Because this is async void, the view cannot await the first load, and any exception not
        /// caught inside FetchFirstResultsPageAsync is raised on the synchronization context.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchFirstResultsPageAsync();
        }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        /// <summary>
        /// Rebuilds the list from scratch, and the order of steps matters. The list is cleared and
        /// any pending next-page request is cancelled before the new request starts. The
        /// in-progress flag blocks FetchNextPageAsync until finally clears it.
        /// </summary>
        public virtual async Task FetchFirstResultsPageAsync(string sortOptionKey = null)
        {
            try
            {
                ViewState.CurrentState = ViewState.State.Loading;

                VehicleList.Clear();

                _paginationRequestCancellationToken?.Cancel();

                _isFirstPageRequestInProgress = true;

                // A null key reuses the last sort the service recorded; UpdateSortOptions sets
                // that from each response's selected option.
                if (sortOptionKey == null)
                {
                    sortOptionKey = _searchService.LastUsedSortOptionKey;
                }

                // URL searches pass the sort key as a separate argument. Query searches set it on
                // the clone, so Input.SearchQuery's own key is not assigned.
                if (Input.HasUrl)
                {
                    _lastSearchResults = await _searchService.FetchFirstResultsPageAsync(Input.Url, sortOptionKey);
                }
                else
                {
                    var query = Input.SearchQuery.Clone();
                    query.SortOptionKey = sortOptionKey;
                    _lastSearchResults = await _searchService.FetchFirstResultsPageAsync(query);
                }

                // These computed properties read _lastSearchResults, so they are refreshed only
                // after it has been replaced.
                RaisePropertyChanged(nameof(HasLoadedAllVehicles));
                RaisePropertyChanged(nameof(HeaderLeftLabelText));
                RaisePropertyChanged(nameof(TotalResults));

                UpdateSortOptions();

                // An empty page shows the no-content state rather than an empty list.
                if (_lastSearchResults.Items.Any())
                {
                    var vehicleResults = _lastSearchResults.Items
                        .Select(item => new SearchResultsVehicleCellViewModel(item, this))
                        .ToList();

                    VehicleList.Reset(vehicleResults);

                    ViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    ViewState.CurrentState = ViewState.State.NoContent;
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiException)
            {
                // Shows the error state, from which RetryLoadingSearchResultsCommand reruns this
                // method. A reauthentication cancel changes nothing, so the view stays in the
                // loading state.
                ViewState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                // Runs for every outcome, including exceptions not caught above, so later
                // next-page requests are not left blocked.
                _isFirstPageRequestInProgress = false;
            }
        }

        /// <summary>
        /// The cell's current state picks the direction: Tracked cells are untracked and any other
        /// state is tracked. The action is logged before the request, so it is recorded even if the
        /// request fails. All the listed exceptions are swallowed; the cell's visible state changes
        /// only through the tracking service events handled below.
        /// </summary>
        public async Task OnTrackUntrackTappedAsync(SearchResultsVehicleCellViewModel vehicleCellViewModel, string analyticsReportTypeColour)
        {
            if (vehicleCellViewModel.VehicleTrackingState == VehicleTrackingState.Tracked)
            {
                try
                {
                    LogUntrackAction(vehicleCellViewModel, analyticsReportTypeColour);
                    await _trackingService.UntrackVehicleAsync(vehicleCellViewModel.RegistrationNumber, vehicleCellViewModel.SearchResultsItem.SaleCode, vehicleCellViewModel.InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (ApiException)
                {
                }
            }
            else
            {
                try
                {
                    LogTrackAction(vehicleCellViewModel, analyticsReportTypeColour);
                    await _trackingService.TrackVehicleAsync(vehicleCellViewModel.RegistrationNumber, vehicleCellViewModel.InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (VehicleNotInAuctionViewException)
                {
                }
                catch (VehicleNotInPhysicalOrLiveOnlineSaleException)
                {
                }
                catch (ApiException)
                {
                }
            }
        }

        /// <summary>
        /// Replacing Input reruns its setter, and the display values are kept for the next filter
        /// edit. The reload then uses the last recorded sort key.
        /// </summary>
        public async void OnFiltersApplied(Views.Navigation.SearchResultsInput input, Dictionary<string, string> displayValues)
        {
            Input = input;
            _appliedFiltersValues = displayValues;
            await FetchFirstResultsPageAsync();
        }

        /// <summary>
        /// Marks the search as saved, which disables SaveSearchCommand, then shows the confirmation
        /// text.
        /// </summary>
        public void OnSavedSearchFinished()
        {
            IsSavedSearch = true;

            NavigationService?.DisplaySavedSearchConfirmation(SavedSearchMessage);
        }

        public void OnNotesTapped(SearchResultsVehicleCellViewModel vehicleCellViewModel)
        {
            NavigationService?.NavigateToVehicleNote(new VehicleNoteViewInput(vehicleCellViewModel));
        }
        
        /// <summary>
        /// Reads SearchResultsItem.Hpi without a null check, so it must only be called for vehicles
        /// that have Hpi data. The analytics screen name is forwarded so the next screen can log
        /// under it.
        /// </summary>
        public void OnHpiSpecCheckTapped(SearchResultsVehicleCellViewModel searchCellViewModel, string analyticsMechReportValue)
        {
            LogHpiSpecCheckTappedAction(searchCellViewModel, analyticsMechReportValue);
            
            var input = new VehicleDetails.HpiInput
            {
                OptionsRating = searchCellViewModel.SearchResultsItem.Hpi.OptionsRating,
                OptionsPrice = searchCellViewModel.SearchResultsItem.Hpi.OptionsPrice,
                TotalPrice = searchCellViewModel.SearchResultsItem.Hpi.TotalPrice,
                VehiclePriceWithVat = searchCellViewModel.SearchResultsItem.Hpi.VehiclePriceWithVat,
                SpecCheckOptions = searchCellViewModel.SearchResultsItem.Hpi.SpecCheckOptions,
                RegistrationNumber = searchCellViewModel.RegistrationNumber,
                VehicleType = searchCellViewModel.SearchResultsItem.VehicleType,
                AnalyticsStateName = _input.AnalyticsScreenName
            };
            
            NavigationService?.NavigateToSpecCheck(input);
        }

        /// <summary>
        /// The tap is logged first, so a vehicle without a battery health score still produces an
        /// analytics event but no navigation.
        /// </summary>
        public void OnEVBatteryTapped(SearchResultsVehicleCellViewModel searchCellViewModel, decimal? batteryHealthScore, Link batteryReportLink, string analyticsMechReportValue)
        {
            LogBatteryReportTappedAction(searchCellViewModel, analyticsMechReportValue);
            
            var vehicle = searchCellViewModel.SearchResultsItem;
            
            if (!batteryHealthScore.HasValue) return;
            
            var input = new VehicleDetails.EVBatteryGradeDetailsViewModel.Input()
            {
                VehicleType = vehicle.VehicleType,
                RegistrationNumber = vehicle.Vrm,
                SaleCode = vehicle.SaleCode,
                LotNumber =  vehicle.LotNumber,
                ConditionReportGrade = vehicle.Grade?.ToString(),
                AnalyticsHpiSpecFlag = vehicle.Hpi != null
                    ? SearchResultsAnalyticsConstants.Values.HpiAvailable 
                    : SearchResultsAnalyticsConstants.Values.HpiIsNotAvailable,
                AnalyticsMechReportCombo = analyticsMechReportValue,
                VehicleScore = batteryHealthScore.Value,
                ReportLink = batteryReportLink
            };
            
            NavigationService?.NavigateToEVDetails(input);
        }

        /// <summary>
        /// new Uri throws UriFormatException when Href is not an absolute URI. The condition report
        /// handler below follows the same path with a different analytics action.
        /// </summary>
        public void OnMechanicalReportTapped(SearchResultsVehicleCellViewModel searchCellViewModel, Link reportLink, string analyticsMechReportValue)
        {
            LogMechanicalReportTappedAction(searchCellViewModel, analyticsMechReportValue);
            
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(reportLink.Href)));
        }

        public void OnCarouselImagesTapped(SearchResultsVehicleCellViewModel vehicleCellViewModel)
        {
            SelectedItem = vehicleCellViewModel;
        }

        public void OnConditionReportTapped(SearchResultsVehicleCellViewModel searchCellViewModel, Link reportLink, string analyticsMechReportValue)
        {
            LogConditionReportTappedAction(searchCellViewModel, analyticsMechReportValue);
            
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(reportLink.Href)));
        }
        
        /// <summary>
        /// Also async void; repeated calls are absorbed by FetchNextPageAsync's guards.
        /// </summary>
        public async void OnListScrolledToBottom()
        {
            await FetchNextPageAsync();
        }

        /// <summary>
        /// Appends the page after _lastSearchResults. It returns without logging while either load
        /// is running or once no next-page link remains, so each call that passes the guard logs
        /// one loading-more event.
        /// </summary>
        public virtual async Task FetchNextPageAsync()
        {
            if (_isFirstPageRequestInProgress || _isNextPageRequestInProgress || HasLoadedAllVehicles)
            {
                return;
            }

            LogLoadingMoreAction();
            
            _isNextPageRequestInProgress = true;

            HasPaginationError = false;

            try
            {
                _paginationRequestCancellationToken = new CancellationTokenSource();
                // The service receives the previous page and returns the next one, which replaces
                // _lastSearchResults. On failure the old page stays, so a retry asks for the same
                // page again.
                _lastSearchResults = await _searchService.FetchNextResultsPageAsync(_lastSearchResults, _paginationRequestCancellationToken.Token);

                // Except drops new cells that the comparer matches with cells already listed. It
                // also removes matches within the new page, since Except yields distinct elements.
                // If a page repeats a vehicle already shown, only the unseen ones are appended.
                var moreVehicles = _lastSearchResults.Items
                    .Select(item => new SearchResultsVehicleCellViewModel(item, this))
                    .Except(VehicleList, new VrmEqualityComparer())
                    .ToList();

                VehicleList.AddRangeWithResetEvent(moreVehicles);

                RaisePropertyChanged(nameof(HasLoadedAllVehicles));
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (ApiException)
            {
                // Shows the footer retry, and RetryLoadingPageCommand calls this method again. A
                // cancel caused by a new first-page load, or by reauthentication, shows no error.
                HasPaginationError = true;
            }
            finally
            {
                _isNextPageRequestInProgress = false;
            }
        }

        /// <summary>
        /// Marks as selected the option whose key equals the response's Selected key, with
        /// direction Unknown. It records that key in the service so later loads without an explicit
        /// key reuse the server's choice.
        /// </summary>
        private void UpdateSortOptions()
        {
            var sortOptionsViewModels = _lastSearchResults.SortOptions.Options
                .Select(sortOption => new SortOptionCellViewModel(sortOption, _lastSearchResults.SortOptions.Selected == sortOption.Key, SortOptionCellViewModel.SortDirection.Unknown));

            SortOptions.Reset(sortOptionsViewModels);

            _searchService.LastUsedSortOptionKey = _lastSearchResults.SortOptions.Selected;
        }

        /// <summary>
        /// Passes the last recorded facet list so vehicle details can log it; a null cell does
        /// nothing.
        /// </summary>
        private void HandleVehicleSelection(SearchResultsVehicleCellViewModel vehicle)
        {
           if (vehicle != null)
           {
               NavigationService?.NavigateToVehicleDetails(new VehicleDetailsViewInput(vehicle.SearchResultsItem, AllFacetsAnalytics));
           }
        }

        #region Track/untrack notifications
        
        /// <summary>
        /// Each tracking event maps to a cell update. Triggered marks the request in progress,
        /// Successful sets the new state, and Error restores the old one: a failed track leaves
        /// Untracked and a failed untrack leaves Tracked.
        /// </summary>
        private void UntrackSuccessful(object sender, UntrackEventArgs e)
        {
            UpdateCellWithTrackingStateIfNeeded(e.RegistrationNumber, VehicleTrackingState.Untracked);
        }

        private void UntrackError(object sender, UntrackEventArgs e)
        {
            UpdateCellWithTrackingStateIfNeeded(e.RegistrationNumber, VehicleTrackingState.Tracked);
        }

        private void UntrackTriggered(object sender, UntrackEventArgs e)
        {
            UpdateCellWithTrackingInProgressIfNeeded(e.RegistrationNumber);
        }

        private void TrackSuccessful(object sender, TrackEventArgs e)
        {
            UpdateCellWithTrackingStateIfNeeded(e.RegistrationNumber, VehicleTrackingState.Tracked);
        }

        private void TrackError(object sender, TrackEventArgs e)
        {
            UpdateCellWithTrackingStateIfNeeded(e.RegistrationNumber, VehicleTrackingState.Untracked);
        }

        private void TrackTriggered(object sender, TrackEventArgs e)
        {
            UpdateCellWithTrackingInProgressIfNeeded(e.RegistrationNumber);
        }

        /// <summary>
        /// SingleOrDefault throws InvalidOperationException if two cells share a registration
        /// number, so VehicleList must hold each at most once. Events for vehicles not in the list
        /// are ignored. The in-progress flag set by the Triggered handlers is cleared together with
        /// the new state.
        /// </summary>
        private void UpdateCellWithTrackingStateIfNeeded(string registrationNumber, VehicleTrackingState state)
        {
            var cell = VehicleList.SingleOrDefault(cell => cell.RegistrationNumber == registrationNumber);
            if (cell != null)
            {
                cell.VehicleTrackingState = state;
                cell.TrackUntrackRequestInProgress = false;
            }
        }

        /// <summary>
        /// Only marks the request as in progress; the tracking state is left alone until a success
        /// or error event arrives.
        /// </summary>
        private void UpdateCellWithTrackingInProgressIfNeeded(string registrationNumber)
        {
            var cell = VehicleList.SingleOrDefault(cell => cell.RegistrationNumber == registrationNumber);
            if (cell != null)
            {
                cell.TrackUntrackRequestInProgress = true;
            }
        }
        
        /// <summary>
        /// The note is set on the cell first. Writing the same cell back to its own index then
        /// makes the collection report a change at that position, so observers of the list see that
        /// row change.
        /// </summary>
        private void NoteUpdated(object sender, NoteUpdateEventArgs e)
        {
            var cell = VehicleList.SingleOrDefault(cell => cell.RegistrationNumber == e.RegistrationNumber);
            if (cell != null)
            {
                cell.VehicleNote = e.Note;
                VehicleList[VehicleList.IndexOf(cell)] = cell;
            }
        }

        #endregion
        
        /// <summary>
        /// Hands the edit-filters screen the current query together with the display values stored
        /// by OnFiltersApplied.
        /// </summary>
        private void OnFilterButtonTapped()
        {
            var input = new EditFiltersInput
            {
                RangeFacetsDisplayValues = _appliedFiltersValues,
                SelectedFiltersQuery = Input.SearchQuery
            };
            
            NavigationService?.NavigateToEditFilters(input);
        }

        private void OnSortButtonTapped()
        {
            NavigationService?.NavigateToSortOptions();
        }

        /// <summary>
        /// Logs before navigating, so opening the save screen is counted whether or not the search
        /// ends up saved.
        /// </summary>
        private void OnSaveSearchButtonTapped()
        {
            LogCreateSavedSearchAction();
            
            var input = new SaveSearchViewModel.SaveSearchInput {SearchQuery = Input.SearchQuery};

            NavigationService?.NavigateToSaveSearch(input);
        }

        /// <summary>
        /// Logs the option's display name, then reloads from the first page with its key. The
        /// reload clears the list, and UpdateSortOptions records the key the server reports as
        /// selected.
        /// </summary>
        private async void OnSortOptionSelected(SortOptionCellViewModel sortOptionCellViewModel)
        {
            LogSortApplied(sortOptionCellViewModel.Name);
            
            await FetchFirstResultsPageAsync(sortOptionCellViewModel.SortOption.Key);
        }

        #endregion
    }
}
