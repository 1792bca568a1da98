/*
 * Drives the saved-searches list screen. An ObservableCollectionMapper turns the search service's
 * SavedSearches into cell view models that report taps back here. Changes in that mapped list
 * switch the view state between Content and NoContent. Appearing can trigger a one-time swipe
 * animation, then a fetch; Loading and Error are shown only while the list is empty, so existing
 * rows stay visible during a refresh. Deletes go through the service, a failed delete shows an
 * error snackbar for five seconds, and tapping a row logs the choice and navigates to search
 * results for that search's URL.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Threading;
    using System;
    using System.Threading.Tasks;
    using System.Linq;
    using RenleMex.BuyerApp.Core.Collections;
    using RenleMex.BuyerApp.Core.Services;
    using RenleMex.ApiClient;
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.Resx;
    using RenleMex.BuyerApp.Core.Views;
    using RenleMex.BuyerApp.Core.Views.Navigation;
    using RenleMex.BuyerApp.Core.Helpers;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using RenleMex.BuyerApp.Core.Analytics;

    public partial class SavedSearchesViewModel : ObservableObject, SavedSearchCellViewModel.ISavedSearchCellViewModelListener
    {
        /// <summary>
        /// These are analytics names: the screen state, the apply and delete actions, and the key
        /// under which a row's Name is logged.
        /// </summary>
        private const string ScreenState = "Saved_Search";
        private const string AppliedSavedSearchAction = "Apply_Saved_Search";
        private const string SavedSearchName = "Alert_Name";
        private const string DeleteSavedSearch = "Delete_Saved_Search";

        private readonly ISearchService _searchService;
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Keeps SavedSearches in step with the service's list, building each cell through
        /// CellMapping with this object as its listener.
        /// </summary>
        private readonly ObservableCollectionMapper<SavedSearch, SavedSearchCellViewModel> _mapper;
        /// <summary>
        /// Holds the token for the pending snackbar-hide wait; it is replaced on each delete error.
        /// </summary>
        private CancellationTokenSource _hideMessagePreviewCancellationTokenSource;
        private ITaskDelayer _taskDelayer;

        /// <summary>
        /// Prevents overlapping fetches: a call made while one is running returns at once.
        /// </summary>
        private bool _fetchSavedSearchesInProgress;

        /// <summary>
        /// The toolkit generates the ShouldDisplayErrorSnackbar property, with change notification,
        /// from this field.
        /// </summary>
        [ObservableProperty]
        private bool _shouldDisplayErrorSnackbar;

        private void LogViewDidAppear()
        {
            this._analyticsLogger.LogState(ScreenState, null);
        }

        private void LogSavedSearchApplied(SavedSearchCellViewModel savedSearchCellViewModel)
        {
            var actionValues = new Dictionary<string, string>
            {
                [SavedSearchName] = savedSearchCellViewModel.Name,
            };

            this._analyticsLogger.LogAction(AppliedSavedSearchAction, actionValues);
        }

        private void LogDeleteSavedSearch(SavedSearchCellViewModel savedSearchCellViewModel)
        {
            var actionValues = new Dictionary<string, string>
            {
                [SavedSearchName] = savedSearchCellViewModel.Name
            };

            this._analyticsLogger.LogAction(DeleteSavedSearch, actionValues);
        }

        public ViewState ViewState { get; } = new ViewState();

        public SavedSearchesViewModel(ISearchService searchService, IAnalyticsLogger analyticsLogger, ITaskDelayer taskDelayer)
        {
            this._searchService = searchService;
            this._analyticsLogger = analyticsLogger;
            this._taskDelayer = taskDelayer;
            this._mapper = new ObservableCollectionMapper<SavedSearch, SavedSearchCellViewModel>(this._searchService.SavedSearches, this.CellMapping);
            // The initial state comes from whatever rows the service already holds.
            this.ViewState.CurrentState = this.SavedSearches.Any() ? ViewState.State.Content : ViewState.State.NoContent;

            // Every add or remove in the mapped list recomputes Content or NoContent, so deletes and
            // fetches never set those states directly.
            this.SavedSearches.WeakCollectionChanged += this.OnSavedSearchesCollectionChanged;
        }

        public SavedSearchesViewModel.INavigationService NavigationService { get; set; }

        public WeakObservableCollection<SavedSearchCellViewModel> SavedSearches => _mapper.MappedElements;


        public string LoadingText => AppResources.LoadingSavedSearches;

        public string NoSavedSearchesTitle => AppResources.NoSavedSearchesTitle;

        public string NoSavedSearchesDetails => AppResources.NoSavedSearchesDetails;

        public string NoSavedSearchesButtonTitle => AppResources.NoSavedSearchesActionButton;

        public string DeleteErrorMessage => AppResources.DeleteSavedSearchError;

        public string ErrorButtonTitle => AppResources.TryAgain;

        /// <summary>
        /// The swipe hint plays only when rows exist and the flag on the search service is unset,
        /// and setting that flag stops it from playing again. After the hint, the fetch starts 700
        /// ms later; without the hint, the fetch starts at once.
        /// </summary>
        public async void ViewWillAppear()
        {
            if (this.SavedSearches.Any() && !_searchService.DisplayedSavedSearchesAnimation)
            {
                NavigationService?.ShowSwipeAnimation();
                _searchService.DisplayedSavedSearchesAnimation = true;
                await _taskDelayer.Delay(TimeSpan.FromMilliseconds(700));
            }

            await this.FetchSavedSearchesAsync();
        }

        public void ViewDidAppear()
        {
            LogViewDidAppear();
        }

        public virtual async Task FetchSavedSearchesAsync()
        {
            if (this._fetchSavedSearchesInProgress) return;

            // Loading replaces the screen only when there is nothing to show; with existing rows,
            // the refresh runs behind them.
            if (!this.SavedSearches.Any())
            {
                this.ViewState.CurrentState = ViewState.State.Loading;
            }

            try
            {
                this._fetchSavedSearchesInProgress = true;

                await _searchService.FetchSavedSearchesAsync();
            }
            catch (RequestCanceledDueToNoReauthException) { }
            catch (ApiException)
            {
                // A failed fetch likewise shows Error only for an empty list. After a successful
                // fetch, the state changes only through the collection-changed handler.
                if (!this.SavedSearches.Any())
                {
                    this.ViewState.CurrentState = ViewState.State.Error;
                }
            }
            finally
            {
                this._fetchSavedSearchesInProgress = false;
            }
        }

        public void OnSavedSearchTapped(SavedSearchCellViewModel savedSearchViewModel)
        {
        }

        public async void OnDeleteTapped(SavedSearchCellViewModel savedSearchViewModel)
        {
            // The action is logged before the request, so a delete that fails is still recorded.
            LogDeleteSavedSearch(savedSearchViewModel);

            try
            {
                // No row is removed here; the list and view state change only if the service's
                // collection changes.
                await _searchService.DeleteSavedSearchAsync(savedSearchViewModel.SavedSearch.Id);
            }
            catch (RequestCanceledDueToNoReauthException) { }
            catch (ApiException)
            {
                HandleDeleteError();
            }
        }

        private async void HandleDeleteError()
        {
            // Cancelling the previous source before creating a new one means a second error
            // restarts the five-second window. For example, errors at 0 s and 3 s hide the
            // snackbar at 8 s, not 5 s. The cancelled wait ends in OperationCanceledException,
            // which is caught and leaves the snackbar shown.
            _hideMessagePreviewCancellationTokenSource?.Cancel();
            _hideMessagePreviewCancellationTokenSource = new CancellationTokenSource();

            ShouldDisplayErrorSnackbar = true;
            try
            {
                await _taskDelayer.Delay(TimeSpan.FromSeconds(5), _hideMessagePreviewCancellationTokenSource.Token);
                ShouldDisplayErrorSnackbar = false;
            } catch (OperationCanceledException) { }
        }

        private void OnSavedSearchesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ViewState.CurrentState = this.SavedSearches.Any() ? ViewState.State.Content : ViewState.State.NoContent;
        }

        private SavedSearchCellViewModel CellMapping(SavedSearch savedSearch)
        {
            return new SavedSearchCellViewModel(savedSearch, this);
        }

        /// <summary>
        /// The toolkit generates ItemTappedCommand from this method, dropping the On prefix.
        /// </summary>
        [RelayCommand]
        private void OnItemTapped(SavedSearchCellViewModel savedSearchCellViewModel)
        {
            // A null command parameter is ignored, so nothing is logged or navigated.
            if (savedSearchCellViewModel == null)
                return;

            LogSavedSearchApplied(savedSearchCellViewModel);
            NavigationService?.NavigateToSearchResults(new SearchResultsInput(savedSearchCellViewModel.SavedSearch.Url, true, "Search_results", null, true));
        }

        [RelayCommand]
        private async Task OnRetryLoadingSavedSearches()
        {
            // Retry goes through the same in-progress guard, so it does nothing while a fetch is
            // already running.
            await FetchSavedSearchesAsync();
        }

        [RelayCommand]
        private void OnSearchVehicles()
        {
            NavigationService?.NavigateToSearchTab();
        }

        /// <summary>
        /// Adds the search-tab jump and the swipe hint to the search-results navigation that
        /// OnItemTapped uses.
        /// </summary>
        public interface INavigationService : ISearchResultsNavigationService
        {
            void NavigateToSearchTab();

            void ShowSwipeAnimation();
        }
    }
}
