/*
 * Backs a free-text vehicle search. The search command asks the search service for a first page of
 * at most two results and uses the total count to choose between an inline "no match" message, the
 * single vehicle's details, or the results list. Focus changes, successes and each kind of failure
 * are reported to the analytics logger under fixed action names. Service and connection failures
 * open a Retry/Cancel dialog, and Retry runs the same search again with the current text.
 * NavigationService is set from outside; while it is null, matches navigate nowhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public partial class SearchVehicleViewModel : ViewModelBase
    {
        private readonly IAppConfiguration _appConfiguration;
        private string _searchBarText;
        private bool _isSearchFieldFocused;
        private bool _connectionInProgress;
        private string _errorMessage;

        private ISearchService _searchService;
        private IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Analytics action and parameter names; the three unsuccessful-search loggers share
        /// SearchUnsuccessfulAction and differ only in the FreeSearchTextExc reason.
        /// </summary>
        private const string FocusAction = "Vehicle_FTS_Attempt";
        private const string SearchSuccessfulAction = "Search_Successful";
        private const string SearchUnsuccessfulAction = "Search_Unsuccessful";
        private const string FreeSearchText = "Free_Search_Text";
        private const string FreeSearchTextExc = "Free_Search_Text_Exc";
        private const string AnalyticsLotSource = "free-text-search";

        private void LogSearchFieldFocused()
        {
            _analyticsLogger.LogAction(FocusAction);
        }

        private void LogSearchSuccessful()
        {
            var parameters = new Dictionary<string, string>
            {
                { FreeSearchText, SearchBarText }
            };
            _analyticsLogger.LogAction(SearchSuccessfulAction, parameters);
        }

        private void LogNoVehiclesMatchTheSearchText()
        {
            var parameters = new Dictionary<string, string>
            {
                { FreeSearchText, SearchBarText },
                { FreeSearchTextExc, "No vehicles match the search text" }
            };
            _analyticsLogger.LogAction(SearchUnsuccessfulAction, parameters);
        }

        private void LogSearchUnsuccessfulForServiceError()
        {
            var parameters = new Dictionary<string, string>
            {
                { FreeSearchText, SearchBarText },
                { FreeSearchTextExc, "Service error" }
            };
            _analyticsLogger.LogAction(SearchUnsuccessfulAction, parameters);
        }

        private void LogSearchUnsuccessfulForConnectionError()
        {
            var parameters = new Dictionary<string, string>
            {
                { FreeSearchText, SearchBarText },
                { FreeSearchTextExc, "Connection error" }
            };
            _analyticsLogger.LogAction(SearchUnsuccessfulAction, parameters);
        }

        public SearchVehicleViewModel(
            ISearchService searchService,
            IAnalyticsLogger analyticsLogger,
            IDialogService dialogService,
            IAppConfiguration appConfiguration
            )
        {
            _appConfiguration = appConfiguration;
            _searchService = searchService;
            _analyticsLogger = analyticsLogger;
            DialogService = dialogService;

            // The lambda becomes an async void delegate, so executing the command returns before
            // the search finishes.
            SearchCommand = new RelayCommand(async () =>
            {
                await SearchButtonTappedAsync();
            });

            // Tapping the overlay only clears focus, so it never triggers the focus analytics,
            // which fires on a change to true.
            FocusOverlayTappedCommand = new RelayCommand(() =>
            {
                IsSearchFieldFocused = false;
            });
        }

        /// <summary>
        /// Combines the two navigation roles this screen needs, so one object serves both the
        /// single-vehicle and the results paths.
        /// </summary>
        public interface INavigationService : IVehicleDetailsNavigationService, ISearchResultsNavigationService
        {
        }

        public INavigationService NavigationService { get; set; }
        public IDialogService DialogService { get; }

        #region UI Interface

        public string PlaceholderText => AppResources.SearchVehiclePlaceholder;

        public bool IsSearchFieldFocused
        {
            get => _isSearchFieldFocused;
            set
            {
                // Set returns true only when the value changed, so focus is logged once per
                // transition to true, not on repeated true assignments.
                var updated = Set(ref _isSearchFieldFocused, value);
                if (updated && value)
                {
                    LogSearchFieldFocused();
                }
            }
        }

        public string SearchBarText
        {
            get => _searchBarText;
            set
            {
                // Stored trimmed, so "  abc " becomes "abc" and whitespace-only input becomes
                // empty, while null stays null; emptying the text also clears any shown error.
                Set(ref _searchBarText, value?.Trim());

                if (string.IsNullOrEmpty(_searchBarText))
                {
                    ErrorMessage = null;
                }
            }
        }

        public bool ConnectionInProgress
        {
            get => _connectionInProgress;
            set => Set(ref _connectionInProgress, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => Set(ref _errorMessage, value);
        }

        public RelayCommand SearchCommand { get; private set; }
        public RelayCommand FocusOverlayTappedCommand { get; set; }

        #endregion

        #region Handling UI events

        public async Task SearchButtonTappedAsync()
        {
            try
            {
                // An empty string, not null, clears the error at the start of each search; finally
                // resets the busy flag on every path.
                ErrorMessage = string.Empty;
                ConnectionInProgress = true;

                var searchQuery = new SearchQuery { FreeTextQuery = SearchBarText };

                // Two items are enough to tell no match, one and several apart. TotalResults, not
                // the page size, drives the branch, so 57 matches still fetch only two items.
                var results = await _searchService.FetchFirstResultsPageAsync(searchQuery, pageSize: 2);

                if (results.TotalResults == 0)
                {
                    LogNoVehiclesMatchTheSearchText();

                    ErrorMessage = AppResources.NoVehiclesMatchTheSearchText;
                }
                else if (results.TotalResults == 1)
                {
                    LogSearchSuccessful();

                    // A total of one opens that vehicle straight away, taken as the first item of
                    // the page and tagged with the free-text lot source.
                    var vehicle = results.Items.First();

                    var input = new VehicleDetailsViewInput(vehicle, null)
                    {
                        AnalyticsLotSource = AnalyticsLotSource
                    };

                    NavigationService?.NavigateToVehicleDetails(input);
                }
                else
                {
                    LogSearchSuccessful();

                    // Several matches open the results list, passing the total count and the same
                    // query object.
                    NavigationService?.NavigateToSearchResults(new SearchResultsInput(results.TotalResults, searchQuery, "Search_results", null, true));
                }
            }
            catch (ApiResponseException)
            {
                // Catch clauses are tried in order, so an ApiResponseException is treated as a
                // service error before the general ApiException clause is reached.
                HandleServiceErrorInBackground();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Silent exit with no log and no dialog, though finally still resets the busy
                // flag.
                return;
            }
            catch (ApiException)
            {
                // Any other ApiException is treated as a connection problem.
                HandleConnectionErrorInBackground();
            }
            finally
            {
                ConnectionInProgress = false;
            }
        }

        /// <summary>
        /// This is async void and not awaited, so the search's finally clears the busy flag while
        /// the dialog is still open. Retry starts the search again, which sets the flag back and
        /// can return here if the failure repeats.
        /// </summary>
        private async void HandleServiceErrorInBackground()
        {
            LogSearchUnsuccessfulForServiceError();

            var tryAgain =
                        await DialogService.ShowMessage(AppResources.ServiceUnavailableTitle,
                                                        AppResources.ServiceUnavailableMessage,
                                                        AppResources.Retry,
                                                        AppResources.Cancel);
            if (tryAgain)
            {
                await SearchButtonTappedAsync();
            }
        }

        /// <summary>
        /// Same flow as the service-error handler, with connectivity wording and a connection-error
        /// analytics reason.
        /// </summary>
        private async void HandleConnectionErrorInBackground()
        {
            LogSearchUnsuccessfulForConnectionError();

            var tryAgain =
                        await DialogService.ShowMessage(AppResources.ConnectivityErrorTitle,
                                                        AppResources.ConnectivityErrorMessage,
                                                        AppResources.Retry,
                                                        AppResources.Cancel);

            if (tryAgain)
            {
                await SearchButtonTappedAsync();
            }
        }

        #endregion
    }
}
