/*
 * Drives the proxy-bids list screen. It loads a first page of bid vehicles from the bids service,
 * appends later pages as the list is scrolled, and moves a shared view state between loading,
 * content, no-content and error. Filters live in the filter-chip view model and the sort key in a
 * field. A filter change, refresh, retry or the suspended-bids button restarts the first-page load
 * and cancels any first-page or next-page request still running. Two flags keep next-page requests
 * from overlapping each other or a first-page load. Cell taps come back through the listener
 * interface, are logged with the current filters and sort, and go to the navigation service.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.ProxyBids;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Helpers;
using Services;

/// <summary>
/// Each vehicle cell it builds gets this instance as its listener, and so does the filter-chip view
/// model, so cell taps and chip changes come back to the methods below.
/// </summary>
public class ProxyBidsViewModel : ViewModelBase, ProxyBidVehicleViewModel.IProxyBidVehicleViewModelListener, FilterChipsViewModel.IFilterChipsViewModelListener
{
    /// <summary>
    /// Screen state logged when the list appears and when the filter screen is closed or applied.
    /// </summary>
    private const string ProxyBidsScreenName = "bids:proxy_bids";
    private const string ApiCallCompleteActionName = "api-call-complete|bids:proxy_bids";
    private const string SuspendedBidViewActionName = "suspended_bid_view";
    private const string EditBidActionName = "edit_bid";
    private const string ReviewBidActionName = "review_bid";
    private const string EnterSaleActionName = "Enter_Sale";
    private const string ErrorActionName = "error";
    private const string RetryActionName = "retry";
    private const string VrmNumberKey = "number-of-vrms";
    private const string VrmKey = "VRM";
    private const string VehicleTypeKey = "vehicle-type";
    private const string SaleCodeKey = "Sale No";
    private const string FacetsKey = "All Facets";
    private const string SortKey = "Sort By";
    private const string ErrorReason = "Error";
    /// <summary>
    /// Filter key and value written by SetSuspendedFilter; FetchProxyBidsAsync tests the same
    /// literal strings to decide whether to hide the view-suspended button.
    /// </summary>
    private const string BidStatusFilterKey = "BidStatus";
    private const string SuspendedValue = "Suspended";

    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IBidsService _proxyBidsService;
    private readonly Input _input;
    /// <summary>
    /// Handed to the filter-chip view model at construction, pairing four filter keys with ranks 0
    /// to 3.
    /// </summary>
    private Dictionary<string, int> filterChipSortOrderDictionary = new Dictionary<string, int>
    {
        {"BidStatus", 0},
        {"SaleDate", 1},
        {"Make", 2},
        {"Model", 3}
    };
    /// <summary>
    /// Set only when the input names a suspended-bid registration. ViewWillAppear acts on it once
    /// after the first load and then clears it, so later appearances do not navigate again.
    /// </summary>
    private bool _shouldopenListingChanges;

    /// <summary>
    /// Belongs to the latest first-page load. Each new load cancels and replaces it, and a load's
    /// finally block compares against it to know whether that load is still the latest.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Created for each next-page request and cancelled when a first-page load starts, so a running
    /// page request is told to stop before the list is reset.
    /// </summary>
    private CancellationTokenSource _paginationRequestCancellationToken;
    private Helpers.IGuidContainer _guidContainer;

    /// <summary>
    /// Most recent page from the service. FetchNextPageAsync passes it back to get the following
    /// page, and the next-link check, suspended counts, total and sort options are all read from
    /// it.
    /// </summary>
    private ProxyBidsResults _proxyBidsResults;

    /// <summary>
    /// Comes from the filter screen or restored state; it is sent with each first-page request and
    /// logged with every action.
    /// </summary>
    private string _sortOption;

    /// <summary>
    /// While this is true, FetchNextPageAsync returns without a request.
    /// </summary>
    private bool _isFirstPageRequestInProgress;
    /// <summary>
    /// Stops overlapping next-page requests, for example from repeated scroll-to-bottom events.
    /// </summary>
    private bool _isNextPageRequestInProgress;
    private bool _hasPaginationError;
    private void LogProxyBidsViewWillAppear()
    {
        _analyticsLogger.LogState(ProxyBidsScreenName);
    }

    /// <summary>
    /// Logs the result count (0 when no results are held), the applied-filter summary and the sort
    /// key after a successful first-page load.
    /// </summary>
    private void LogApiCallComplete(string facetSelected)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {VrmNumberKey, (_proxyBidsResults?.TotalResults ?? 0).ToString()},
            {FacetsKey, facetSelected },
            {SortKey, _sortOption }
        };

        _analyticsLogger.LogAction(ApiCallCompleteActionName, parameters);
    }
    /// <summary>
    /// LogEditBid, LogReviewBid and LogEnterSale build the same five parameters from their
    /// navigation input plus the filter summary and sort key; only the action name differs.
    /// </summary>
    private void LogEditBid(VehicleDetailsViewInput input, string chipSelected)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {SaleCodeKey, input.SaleCode },
            {VrmKey, input.RegistrationNumber },
            {VehicleTypeKey, input.VehicleType },
            {FacetsKey, chipSelected },
            {SortKey, _sortOption }
        };

        _analyticsLogger.LogAction(EditBidActionName, parameters);
    }
    private void LogReviewBid(ListingChangesViewModel.Input input, string chipSelected)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {SaleCodeKey, input.SaleCode },
            {VrmKey, input.RegistrationNumber },
            {VehicleTypeKey, input.VehicleType },
            {FacetsKey, chipSelected },
            {SortKey, _sortOption}
        };

        _analyticsLogger.LogAction(ReviewBidActionName, parameters);
    }

    private void LogSuspendedViewBid()
    {
        _analyticsLogger.LogAction(SuspendedBidViewActionName);
    }
    private void LogEnterSale(LiveSaleViewInput input, string chipSelected)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {SaleCodeKey, input.SaleCode },
            {VrmKey, input.RegistrationNumber },
            {VehicleTypeKey, input.VehicleType },
            {FacetsKey, chipSelected },
            {SortKey, _sortOption }
        };

        _analyticsLogger.LogAction(EnterSaleActionName, parameters);
    }

    /// <summary>
    /// LogError and LogRetryAction send the same reason text under different action names.
    /// </summary>
    private void LogError()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {ErrorReason, "Proxy bids list request"},
        };

        _analyticsLogger.LogAction(ErrorActionName, parameters);
    }
    private void LogRetryAction()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>
        {
            {ErrorReason, "Proxy bids list request"},
        };

        _analyticsLogger.LogAction(RetryActionName, parameters);
    }

    /// <summary>
    /// Order matters here. The chip view model must exist before SetSuspendedFilter writes into it,
    /// and FilterCommand's can-execute check reads it.
    /// </summary>
    public ProxyBidsViewModel(IBidsService proxyBidsService, Input input, IAnalyticsLogger analyticsLogger, IGuidContainer guidContainer)
    {
        _proxyBidsService = proxyBidsService;
        _guidContainer = guidContainer;
        _analyticsLogger = analyticsLogger;
        _input = input;
        // Each screen instance starts a new session id. ProxyBidsRefresh renews it too, while
        // filter, retry and suspended-button reloads reuse it.
        _guidContainer.UpdateGuid();

        this.ViewState = new ViewState();
        this.ProxyBidVehicleCells = new SmartObservableCollection<ProxyBidVehicleViewModel>();
        this.FilterChipCellsViewModel = new FilterChipsViewModel(_analyticsLogger, filterChipSortOrderDictionary, this);

        // A suspended-bid registration starts the screen filtered to suspended bids, so
        // ViewWillAppear looks for that vehicle among them.
        if (_input.SuspendedBidVrm != null)
        {
            SetSuspendedFilter();

            _shouldopenListingChanges = true;
        }

        this.ErrorButtonTappedCommand = new RelayCommand(this.OnErrorButtonTapped);
        // The can-execute check is re-evaluated whenever CurrentViewState changes, because its
        // setter raises the notice.
        this.FilterCommand = new RelayCommand(this.OnFilterButtonTapped, () => this.CanApplyFilters);
        // The footer retry goes through the same guards as scrolling, so it does nothing while a
        // first-page load runs or once all pages are loaded.
        this.RetryLoadingPageCommand = new RelayCommand(async () => await this.FetchNextPageAsync());
        this.ViewSuspendedBidsCommand = new RelayCommand(this.OnViewSuspendedBidsButtonTapped);
    }

    public INavigationService NavigationService { get; set; }

    public ViewState ViewState { get; }

    public string Title => AppResources.ProxyBidsPageTitle;

    public string LoadingText => AppResources.ProxyBidsLoadingText;

    /// <summary>
    /// Uses filter-specific wording when filters are applied. OnFiltersApplied raises change
    /// notices for this property and NoContentText.
    /// </summary>
    public string NoContentTitle
    {
        get
        {
            return FilterChipCellsViewModel.HasAppliedFilters
                ? AppResources.NoResultsAfterFilterTitle
                : AppResources.ProxyBidsNoContentTitle;
        }
    }

    public string NoContentText
    {
        get
        {
            return FilterChipCellsViewModel.HasAppliedFilters
                ? AppResources.NoResultsAfterFilterMessage
                : AppResources.ProxyBidsNoContentText;
        }
    }

    public string DefaultErrorTitle => AppResources.GenericErrorTitle;

    public string DefaultErrorMessage => AppResources.ProxyBidsErrorText;

    public string RetryButtonTitle => AppResources.TryAgain;

    public string FilterButtonTitle => AppResources.FilterButtonTitle;

    /// <summary>
    /// -1 means no total is known yet. Only a load made while it is still -1, or restored state,
    /// sets it. For example, a first load reporting 40 keeps it at 40 after a filtered load returns
    /// 5.
    /// </summary>
    private int _totalCount = -1;

    /// <summary>
    /// Stays false until results are held, because a null result compares as null rather than
    /// false. It becomes true once a page has no next link.
    /// </summary>
    public bool HasLoadedAllBids => _proxyBidsResults?.HasNextPageLink() == false;

    /// <summary>
    /// A count of 0 hides the banner. Its change notice is raised after each first-page load.
    /// </summary>
    public bool ShouldDisplaySuspendedBidsBanner => _proxyBidsResults?.SuspendedBidsTotalResults != 0;

    /// <summary>
    /// Visible at start. Each first-page load with applied filters sets it again.
    /// </summary>
    private bool _shouldDisplayViewSuspendedBidsButton = true;
    public bool ShouldDisplayViewSuspendedBidsButton
    {
        get => _shouldDisplayViewSuspendedBidsButton;
        private set => Set(ref _shouldDisplayViewSuspendedBidsButton, value);
    }
    public string SuspendedBidsTitleText => FormatSuspendedBidsTitleText();

    public string SuspendedBidsDetailsText => FormatSuspendedBidsDetailsText();

    public string ViewSuspendedBidsButtonText => AppResources.View;

    public bool HasPaginationError
    {
        get => _hasPaginationError;
        private set => Set(ref _hasPaginationError, value);
    }

    public SmartObservableCollection<ProxyBidVehicleViewModel> ProxyBidVehicleCells { get; }

    public FilterChipsViewModel FilterChipCellsViewModel { get; }

    public RelayCommand ErrorButtonTappedCommand { get; }

    public RelayCommand FilterCommand { get; }

    public RelayCommand RetryLoadingPageCommand { get; }

    public RelayCommand ViewSuspendedBidsCommand { get; }

    public string FooterLoadingLabelText => AppResources.LoadingMoreFooterText;

    public string FooterErrorLabelText => AppResources.GenericErrorMessage;

    public string FooterRetryLabelText => AppResources.TryAgain;

    public string ProxyBidUpdatedSnackbarMessage => AppResources.ProxyBidUpdatedSnackbarMessage;

    /// <summary>
    /// With no content and no filters, for example in the error or no-content state, filtering is
    /// disabled. With any filter applied it stays enabled, so the user can loosen the filters.
    /// </summary>
    private bool CanApplyFilters => ViewState.HasContent || this.FilterChipCellsViewModel.AppliedFilters?.Any() == true;
    /// <summary>
    /// State changes go through this setter so that FilterCommand's enabled state follows
    /// ViewState.
    /// </summary>
    private ViewState.State CurrentViewState
    {
        get { return ViewState.CurrentState; }
        set
        {
            this.ViewState.CurrentState = value;

            this.FilterCommand.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// After the load, when a suspended-bid registration was given, the matching cell's navigation
    /// command runs once. If no cell matches, nothing happens and the flag is still cleared.
    /// </summary>
    public async void ViewWillAppear()
    {
        LogProxyBidsViewWillAppear();
        await this.FetchProxyBidsAsync();
        if (_shouldopenListingChanges)
        {
            var suspendedVehicle = this.ProxyBidVehicleCells.FirstOrDefault(it => it.RegistrationNumber == _input.SuspendedBidVrm);

            suspendedVehicle?.NavigationButtonCommand?.Execute(null);

            _shouldopenListingChanges = false;
        }
    }

    public async void OnFiltersUpdated()
    {
        await this.FetchProxyBidsAsync();
    }

    /// <summary>
    /// Pull-to-refresh path; unlike the other reloads it renews the session id first.
    /// </summary>
    public async void ProxyBidsRefresh()
    {
        _guidContainer.UpdateGuid();
        await this.FetchProxyBidsAsync();
    }

    /// <summary>
    /// OnReviewBidTapped, OnJoinSaleTapped and OnEditBidTapped are cell callbacks. Each logs with
    /// the current filter summary and sort, and navigates only when a navigation service is set.
    /// </summary>
    public void OnReviewBidTapped(ListingChangesViewModel.Input? input) 
    {
        LogReviewBid(input, this.FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters());
        this.NavigationService?.NavigateToReviewBidPage(input!);
    }
    public void OnJoinSaleTapped(LiveSaleViewInput? input)
    {
        LogEnterSale(input, this.FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters());
        this.NavigationService?.NavigateToLiveSale(input!);
    }
    public void OnEditBidTapped(VehicleDetailsViewInput? input) 
    {
        LogEditBid(input, this.FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters());
        this.NavigationService?.NavigateToEditBid(input!);
    }

    /// <summary>
    /// Closing the filter screen without applying is logged as the list appearing again.
    /// </summary>
    public void OnFiltersDismissed()
    {
        LogProxyBidsViewWillAppear();
    }
    /// <summary>
    /// Sort and filters are stored before the reload so the request uses them. The no-content texts
    /// are refreshed because their wording depends on the applied filters.
    /// </summary>
    public async void OnFiltersApplied(Dictionary<string, List<string>>? filters, string sortOption)
    {
        LogProxyBidsViewWillAppear();
        _sortOption = sortOption;
        this.FilterChipCellsViewModel.SetAppliedFilters(filters);
        this.RaisePropertyChanged(nameof(NoContentTitle));
        this.RaisePropertyChanged(nameof(NoContentText));

        await this.FetchProxyBidsAsync();
    }

    public async void OnListScrolledToBottom()
    {
        await this.FetchNextPageAsync();
    }

    /// <summary>
    /// Loads the first page for the current filters and sort and replaces the whole list. The
    /// loading state and the cleared list come first, so no old rows show under new filters while
    /// the request runs.
    /// </summary>
    public virtual async Task FetchProxyBidsAsync()
    {
        this.CurrentViewState = ViewState.State.Loading;

        // Stops any page append still running against the previous results.
        this._paginationRequestCancellationToken?.Cancel();

        // The previous load's source is cancelled and replaced. That load's finally then sees a
        // different source and leaves the in-progress flag set for this call.
        this._cancellationTokenSource?.Cancel();
        this._cancellationTokenSource = new CancellationTokenSource();

        this.ProxyBidVehicleCells.Clear();

        // Set before the await, this flag covers the whole request and the building of the cells.
        // It blocks a scroll-to-bottom page request until the finally block clears it.
        _isFirstPageRequestInProgress = true;
        // This local copy identifies this call, because a newer call may replace the field while
        // this one awaits.
        var cancellationTokenSource = this._cancellationTokenSource;

        try
        {
            // AppliedFilters is cast with as, so the request gets null filters if it is not a
            // Dictionary.
            this._proxyBidsResults = await this._proxyBidsService.FetchProxyBidsListAsync(_guidContainer.CurrentGuid, this.FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>, _sortOption, this._cancellationTokenSource.Token);

            List<ProxyBidVehicleViewModel> vehicleCells = this._proxyBidsResults.Vehicles
                .Select(vehicle => new ProxyBidVehicleViewModel(vehicle, this))
                .ToList();

            if (_totalCount == -1)
            {
                _totalCount = this._proxyBidsResults.TotalResults;
            }

            this.ProxyBidVehicleCells.Reset(vehicleCells);

            // These computed properties have no setters, so their change notices are raised by
            // hand once the results change.
            RaisePropertyChanged(nameof(this.HasLoadedAllBids));

            RaisePropertyChanged(nameof(this.SuspendedBidsTitleText));

            RaisePropertyChanged(nameof(this.SuspendedBidsDetailsText));

            // With filters applied, the button shows unless BidStatus contains Suspended:
            // {BidStatus:[Suspended]} hides it and {Make:[X]} shows it. Empty filters show it, and
            // null filters leave it unchanged.
            if (this.FilterChipCellsViewModel.AppliedFilters != null && this.FilterChipCellsViewModel.AppliedFilters.Count > 0)
            {
                ShouldDisplayViewSuspendedBidsButton = !this.FilterChipCellsViewModel.AppliedFilters.ContainsKey("BidStatus") || !this.FilterChipCellsViewModel.AppliedFilters["BidStatus"].Contains("Suspended");
            }
            else if (this.FilterChipCellsViewModel.AppliedFilters != null && this.FilterChipCellsViewModel.AppliedFilters.Count == 0)
            {
                ShouldDisplayViewSuspendedBidsButton = true;
            }

            RaisePropertyChanged(nameof(this.ShouldDisplaySuspendedBidsBanner));

            // Both branches log the completed call; only the resulting state differs between an
            // empty and a non-empty list.
            if (this.ProxyBidVehicleCells.Count == 0)
            {
                LogApiCallComplete(this.FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters());

                CurrentViewState = ViewState.State.NoContent;
            }
            else
            {
                LogApiCallComplete(this.FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters());
                CurrentViewState = ViewState.State.Content;
            }
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // Fail silently, we've requested a reathentication.
        }
        catch (ApiException)
        {
            // A first-page API failure puts the whole screen in the error state; the list cleared
            // earlier stays empty.
            LogError();

            CurrentViewState = ViewState.State.Error;
        }
        catch (OperationCanceledException)
        {
            // Fail silently, we've cancelled the request.
        }
        finally
        {
            // This runs on every exit path, including cancellation. Only the latest request clears
            // the flag, so pagination is never left blocked.
            if (this._cancellationTokenSource == cancellationTokenSource)
            {
                _isFirstPageRequestInProgress = false;
            }
        }
    }

    /// <summary>
    /// Appends the page that follows the held results. It returns without a request while a
    /// first-page or next-page load runs, or once the last page is known.
    /// </summary>
    public virtual async Task FetchNextPageAsync()
    {
        if (_isFirstPageRequestInProgress || _isNextPageRequestInProgress || this.HasLoadedAllBids)
        {
            return;
        }

        this._isNextPageRequestInProgress = true;
        // Clears an earlier footer error so that a retry shows loading rather than the error.
        this.HasPaginationError = false;

        try
        {
            this._paginationRequestCancellationToken = new CancellationTokenSource();

            // The held results are overwritten with the new page, so the next call continues from
            // here and HasLoadedAllBids reflects this page's link.
            this._proxyBidsResults = await this._proxyBidsService.FetchProxyBidsListListNextPageAsync(this._proxyBidsResults, this._paginationRequestCancellationToken.Token);

            List<ProxyBidVehicleViewModel> vehicleCells = this._proxyBidsResults.Vehicles
                .Select(item => new ProxyBidVehicleViewModel(item, this))
                .ToList();

            this.ProxyBidVehicleCells.AddRangeWithResetEvent(vehicleCells);

            RaisePropertyChanged(nameof(this.HasLoadedAllBids));
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // Fail silently, we've requested a reathentication.
        }
        catch (OperationCanceledException)
        {
            // Fail silently, we've cancelled the request.
        }
        catch (ApiException)
        {
            // A failed page keeps the rows already loaded and shows the footer error;
            // RetryLoadingPageCommand asks for the same page again.
            this.HasPaginationError = true;
        }
        finally
        {
            // Cleared on every exit path so that scrolling can request again.
            this._isNextPageRequestInProgress = false;
        }
    }

    /// <summary>
    /// Restores filters, total and sort without loading; the next first-page load uses them. A
    /// restored total other than -1 is not replaced by later loads.
    /// </summary>
    public void SetupWithState(GenericSortFilterState state)
    {
        this.FilterChipCellsViewModel.SetAppliedFilters(state.AppliedFilters);
        this._totalCount = state.VehicleCount;
        this._sortOption = state.CurrentSortOptionKey;
    }

    /// <summary>
    /// Snapshot read back by SetupWithState. The filters are cast with as, so anything other than a
    /// Dictionary becomes null.
    /// </summary>
    public GenericSortFilterState GetCurrentState()
    {
        return new()
        {
            AppliedFilters = this.FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>,
            VehicleCount = this._totalCount,
            CurrentSortOptionKey = this._sortOption,
        };
    }

    private async void OnErrorButtonTapped()
    {
        LogRetryAction();
        await this.FetchProxyBidsAsync();
    }

    private void OnFilterButtonTapped()
    {
        var input = new ProxyBidsFilterViewModel.BidsFiltersInput
        {
            SessionId = this._guidContainer.CurrentGuid,
            AppliedFilters = this.FilterChipCellsViewModel.AppliedFilters != null
                ? new Dictionary<string, List<string>>((Dictionary<string, List<string>>)this.FilterChipCellsViewModel.AppliedFilters) :
                new Dictionary<string, List<string>>(),
            InitialCount = this._proxyBidsResults?.TotalResults ?? 0,
            TotalCount = this._totalCount,
            CurrentTab = "Proxy",
            SortOptions = this._proxyBidsResults?.SortOptions,
            SelectedSortOptionKey = this._sortOption
        };

        this.NavigationService?.NavigateToFilters(input);
    }

    /// <summary>
    /// Returns the singular text for exactly one suspended bid, the plural text with the count for
    /// other non-zero counts, and empty text for zero. For example, 3 fills the plural format with
    /// "3".
    /// </summary>
    private string FormatSuspendedBidsTitleText()
    {
        if (_proxyBidsResults?.SuspendedBidsTotalResults == 1)
        {
            return AppResources.SuspendedBidsTitleTextSingular;
        }
        if (_proxyBidsResults?.SuspendedBidsTotalResults != 0)
        {
            return string.Format(AppResources.SuspendedBidsTitleTextPlural, _proxyBidsResults?.SuspendedBidsTotalResults.ToString());
        }

        return string.Empty;
    }

    /// <summary>
    /// Follows the same rules as the title text, using the details resources.
    /// </summary>
    private string FormatSuspendedBidsDetailsText()
    {
        if (_proxyBidsResults?.SuspendedBidsTotalResults == 1)
        {
            return AppResources.SuspendedBidsDetailsTextSingular;
        }
        if (_proxyBidsResults?.SuspendedBidsTotalResults != 0)
        {
            return string.Format(AppResources.SuspendedBidsDetailsTextPlural, _proxyBidsResults?.SuspendedBidsTotalResults.ToString());
        }

        return string.Empty;
    }

    private async void OnViewSuspendedBidsButtonTapped()
    {
        LogSuspendedViewBid();
        // Replaces all applied filters with the suspended status alone rather than adding it to
        // them, then reloads.
        SetSuspendedFilter();
        await this.FetchProxyBidsAsync();
    }

    private void SetSuspendedFilter()
    {
        var filters = new Dictionary<string, List<string>>
        {
            { BidStatusFilterKey, new List<string> { SuspendedValue } }
        };

        this.FilterChipCellsViewModel.SetAppliedFilters(filters);
    }

    /// <summary>
    /// Navigation input; a non-null registration opens the screen filtered to suspended bids and
    /// then navigates to that vehicle.
    /// </summary>
    public class Input
    {
        public string? SuspendedBidVrm { get; set; }
    }

    /// <summary>
    /// NavigateToLiveSale, used by OnJoinSaleTapped, comes from the inherited interface.
    /// </summary>
    public interface INavigationService : ILiveSaleNavigationService
    {
        void NavigateToReviewBidPage(ListingChangesViewModel.Input input);

        void NavigateToFilters(ProxyBidsFilterViewModel.BidsFiltersInput input);

        void NavigateToEditBid(VehicleDetailsViewInput input);
    }
}
