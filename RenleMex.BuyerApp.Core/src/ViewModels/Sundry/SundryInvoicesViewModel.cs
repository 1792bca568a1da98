/*
 * Drives a screen that lists sundry invoices page by page, with three tabs (any, due, paid),
 * free-text search, sorting, error states and analytics events. ViewDidLoad, a tab change or a new
 * SortOptionKey builds or reuses a SearchQuery and calls FetchFirstResultsPageAsync, which
 * replaces VehicleList and sets ListViewState; scrolling to the bottom calls FetchNextPageAsync,
 * which appends rows. Both fetches share _invoiceResults: it is the source of the next-page link,
 * of HasLoadedAllInvoices and of the counts sent to analytics. The in-progress flags and the two
 * cancellation sources keep first-page and next-page requests from overlapping. NavigationService
 * is supplied from outside and receives navigation to details, sort options and purchases.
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
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.Sundry
{
    public partial class SundryInvoicesViewModel : ObservableObject, SundryInvoiceCellViewModel.ISundryCellViewModelListener
    {
        /// <summary>
        /// Screen name sent with LogState each time the view appears.
        /// </summary>
        const string ScreenName = "sundry_invoices";

        /// <summary>
        /// Action names passed to the analytics logger; tab selection is logged under the
        /// lowercased tab title instead of a constant.
        /// </summary>
        const string ApiCallCompleteActionName = "api-call-complete";
        const string FilterSuccessfulActionName = "filter_successful";
        const string FilterUnsuccessfulActionName = "filter_unsuccessful";
        const string SortbyActionName = "Sort_by";
        const string ViewInvoiceActionName = "view-invoice";
        const string ViewPurchasesActionName = "view-purchases";
        const string ErrorActionName = "Error";

        readonly IInvoicesService _invoicesService;
        IAppConfiguration _appConfiguration;
        IUrlOpener _urlOpener;
        /// <summary>
        /// Token source for the current first-page request; the next first-page fetch requests its
        /// cancellation.
        /// </summary>
        CancellationTokenSource? _cancellationTokenSource;
        /// <summary>
        /// Token source for the current next-page request; a new first-page fetch also requests its
        /// cancellation, so a page for the old query is not appended to the new list.
        /// </summary>
        CancellationTokenSource? _paginationRequestCancellationToken;
        IAnalyticsLogger _analyticsLogger;
        Input? _input;
        /// <summary>
        /// Latest page returned by the service, replaced by every first-page and next-page fetch;
        /// it is the cursor passed to FetchInvoicesNextPageAsync.
        /// </summary>
        InvoiceResults? _invoiceResults;
        string? _sortOptionKey;
        SearchQuery? _searchQuery;
        /// <summary>
        /// Together with _isNextPageRequestInProgress, stops FetchNextPageAsync from starting while
        /// any fetch is still running.
        /// </summary>
        bool _isFirstPageRequestInProgress;
        bool _isNextPageRequestInProgress;
        /// <summary>
        /// Set when the tab selection changes while the search field is focused;
        /// OnSearchViewFocusedChanged consumes it to reload the Any tab once focus is lost.
        /// </summary>
        bool _tabChangedWhileSearchFocused;
        [ObservableProperty]
        string? title = AppResources.SundryInvoicesTitle;

        /// <summary>
        /// Filled with ??= only by the first successful first-page fetch, so later tab or sort
        /// changes keep that first total; for example, a first load with TotalUnpaid 120.50 keeps
        /// showing 120.50 after switching to Paid.
        /// </summary>
        decimal? _totalUnpaidAmount;
        [ObservableProperty]
        string? totalDueLabel = AppResources.SundryInvoicesTotalDue;
        [ObservableProperty]
        string? _freeTextSearchQuery;

        /// <summary>
        /// State of the search overlay, kept apart from ListViewState, which belongs to the main
        /// invoice list.
        /// </summary>
        public ViewState SearchViewState { get; } = new ViewState();

        public ViewState ListViewState { get; } = new ViewState();

        [ObservableProperty]
        SingleSelectionTabViewModel tabList;

        [ObservableProperty]
        string? _selectedTab;

        [ObservableProperty]
        bool _searchViewVisible;

        [ObservableProperty]
        bool _searchViewFocused;

        [ObservableProperty]
        bool _hasPaginationError;

        bool _shouldDisplayCasAccountError;

        [ObservableProperty]
        SmartObservableCollection<SundryInvoiceCellViewModel> _vehicleList;

        public class Input
        {
            public long TotalDueAmount { get; set; }
        }

        /// <summary>
        /// Navigation is delegated to this interface; the implementation is assigned through
        /// NavigationService.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToInvoiceDetails(SundryInvoiceDetailsViewModel.Input input);
            void NavigateToSortOptions(SundryInvoicesSortViewModel.Input input);
            void NavigateToPurchases();
        }

        /// <summary>
        /// Builds the tabs and subscribes to their changes but fetches nothing; loading starts in
        /// ViewDidLoad.
        /// </summary>
        public SundryInvoicesViewModel(
            IInvoicesService invoicesService,
            Input input,
            IAnalyticsLogger analyticsLogger,
            IAppConfiguration appConfiguration,
            IUrlOpener urlOpener)
        {
            _invoicesService = invoicesService;
            _analyticsLogger = analyticsLogger;
            _input = input;
            _appConfiguration = appConfiguration;
            _urlOpener = urlOpener;
            VehicleList = new SmartObservableCollection<SundryInvoiceCellViewModel>();
            TabList = SingleSelectionTabViewModel.FromValues(new SelectableTabViewModel[]
                {
                    new SelectableTabViewModel
                    {
                        Title = AppResources.SundryInvoicesAny, TabIndentifier = 0
                    },
                    new SelectableTabViewModel
                    {
                        Title = AppResources.SundryInvoicesDue, TabIndentifier = 1
                    },
                    new SelectableTabViewModel
                    {
                        Title = AppResources.SundryInvoicesPaid, TabIndentifier = 2
                    },
                });
            // This subscription is what turns a tab tap into a new first-page request.
            TabList.PropertyChanged += OnTabViewModelPropertyChanged;
            // The search overlay starts in Loading; OnSearchViewFocusedChanged moves it to
            // NoContent once the field gains or loses focus.
            SearchViewState.CurrentState = ViewState.State.Loading;
        }

        #region Localization
        public string SearchTextPlaceholder => AppResources.SundryInvoiceSearchPlaceholder;
        public string SearchLoadingTitle => AppResources.SundryInvoiceSearchLoadingTitle;
        public string SearchLoadingMessage => AppResources.SundryInvoiceSearchLoadingMessage;
        public string SearchNoContentMessage => AppResources.SundryInvoiceSearchNoContentMessage;
        public string PaginationErrorLabelText => AppResources.GenericErrorMessage;
        public string PaginationErrorButtonText => AppResources.TryAgain;
        public string PaginationLoadingText => string.Empty;
        /// <summary>
        /// Shows 0 until a first-page fetch has set _totalUnpaidAmount.
        /// </summary>
        public string TotalDueAmount => MoneyAmountFormatter.FormatMoneyAmountWithDecimals(_totalUnpaidAmount ?? 0);
        public string ListLoadingMessage => AppResources.SundryInvoicesLoadingMessage;
        public string ListNoContentTitle => AppResources.SundryInvoicesNoContentTitle;
        public string ListNoContentMessage => AppResources.SundryInvoicesNoContentMessage;
        public string ListNoContentButtonMessage => AppResources.SundryInvoicesNoContentButtonTitle;
        /// <summary>
        /// These error texts are plain properties without change notification; only the
        /// ShouldDisplayCasAccountError setter writes them.
        /// </summary>
        public string? ListErrorMessageTitle { get; private set; }
        public string? ListErrorMessageDescription { get; private set; }
        public string? ListErrorPrimaryButtonTitle { get; private set; }
        public string ListErrorSecondaryButtonTitle => AppResources.SundryInvoicesContactUs;
        public bool HasSecondaryErrorButton { get; private set; }

        #endregion
        #region Screen actions

        public INavigationService? NavigationService { get; set; }

        public bool HasImageForSearchNoContent { get; private set; }

        public string? SearchNoContentTitle { get; private set; }

        /// <summary>
        /// A null _invoiceResults makes the comparison false, so before any result this reports
        /// false rather than true.
        /// </summary>
        public bool HasLoadedAllInvoices => _invoiceResults?.HasNextPageLink() == false;

        /// <summary>
        /// Every assignment, including the same key again, reloads the first page with the current
        /// tab's query.
        /// </summary>
        public string? SortOptionKey
        {
            get => _sortOptionKey;
            set
            {
                _sortOptionKey = value;
                OnSortApplied();
            }
        }

        /// <summary>
        /// The setter chooses between two error layouts: for a CAS account error the primary button
        /// is Contact us and the secondary is hidden; otherwise the primary is Try again and
        /// Contact us is the secondary.
        /// </summary>
        public bool ShouldDisplayCasAccountError
        {
            get => _shouldDisplayCasAccountError;
            set
            {
                ListErrorMessageTitle = value ? AppResources.SundryInvoicesErrorTitleCas : AppResources.SundryInvoicesErrorTitleNormal;
                ListErrorMessageDescription = value ? AppResources.SundryInvoicesErrorDescriptionCas : AppResources.SundryInvoicesErrorDescriptionNormal;
                ListErrorPrimaryButtonTitle = value ? AppResources.SundryInvoicesContactUs : AppResources.TryAgain;
                HasSecondaryErrorButton = !value;
                _shouldDisplayCasAccountError = value;
            }
        }

        public void ViewDidAppear()
        {
            LogViewWillAppear();
        }

        /// <summary>
        /// Starts the initial load with the Any filter.
        /// </summary>
        public async void ViewDidLoad()
        {
            await ViewAnySundryInvoices();
        }

        /// <summary>
        /// Cancels earlier requests, clears the list, shows Loading, then fetches page one with the
        /// current query, sort key and search text. On success it fills the list, writes the total
        /// into the selected tab's title and returns the results. Cancellation returns null and
        /// leaves the state for the newer request to set; API errors switch the list to an Error
        /// state and also return null.
        /// </summary>
        public virtual async Task<InvoiceResults?> FetchFirstResultsPageAsync()
        {
            _cancellationTokenSource?.Cancel();
            _paginationRequestCancellationToken?.Cancel();
            ListViewState.CurrentState = ViewState.State.Loading;
            // Cleared before the request so the loading state never shows rows from the previous
            // query.
            VehicleList.Clear();
            try
            {
                // Blocks FetchNextPageAsync until this request finishes.
                _isFirstPageRequestInProgress = true;
                _cancellationTokenSource = new CancellationTokenSource();

                _invoiceResults = await _invoicesService.FetchInvoicesAsync(_searchQuery, SortOptionKey, FreeTextSearchQuery, _cancellationTokenSource.Token);
                // Index is read after the await, so the count goes into the tab that is selected
                // when the response arrives.
                var selectedValueIndex = TabList.SelectedIndex;
                var invoiceCellViewModels = _invoiceResults.Items.Select(item => new SundryInvoiceCellViewModel(item, this)).ToList();
                VehicleList.Reset(invoiceCellViewModels);
                OnPropertyChanged(nameof(HasLoadedAllInvoices));
                LogApiCallCompleteAction();
                // The title is rebuilt from GetTabTitle instead of being appended to, so a count
                // is not repeated; for example, 7 results on tab 1 gives the due title followed by
                // " (7)".
                TabList.Values[selectedValueIndex].Title = $"{GetTabTitle(selectedValueIndex)} ({_invoiceResults.TotalResultCount})";
                ListViewState.CurrentState = VehicleList.Any() ? ViewState.State.Content : ViewState.State.NoContent;
                if (_invoiceResults != null)
                {
                    // ??= keeps the first total seen; later fetches leave it unchanged.
                    _totalUnpaidAmount ??= (decimal?)(_invoiceResults.TotalUnpaid ?? 0);
                    OnPropertyChanged(nameof(TotalDueAmount));
                }

                return _invoiceResults;
            }
            catch (OperationCanceledException)
            {
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (RalteMexService.CasAccountException)
            {
                // A CAS account failure switches to the CAS error texts, whose primary button
                // opens the contact link rather than retrying.
                LogErrorAction("Cas account number");
                ShouldDisplayCasAccountError = true;
                ListViewState.CurrentState = ViewState.State.Error;
            }
            catch (ApiClient.ApiException)
            {
                LogErrorAction("Sundry list request");
                // Reset to false so a previous CAS error layout does not remain for a normal API
                // failure.
                ShouldDisplayCasAccountError = false;
                ListViewState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                // Runs on success, cancellation and error alike, so pagination is unblocked in
                // every case.
                _isFirstPageRequestInProgress = false;
            }

            return null;
        }

        /// <summary>
        /// Called by the view when the list reaches its end; the guards live in FetchNextPageAsync.
        /// </summary>
        public async void OnListScrolledToBottom()
        {
            await FetchNextPageAsync();
        }

        /// <summary>
        /// Fetches the page after _invoiceResults and appends its rows, but only when no fetch is
        /// running and a next-page link exists. _invoiceResults is replaced by the new page, so
        /// each call follows the newest link. An API error sets HasPaginationError, which shows a
        /// retry row wired to OnRetryPagination.
        /// </summary>
        public virtual async Task FetchNextPageAsync()
        {
            if (!_isFirstPageRequestInProgress && !_isNextPageRequestInProgress && !HasLoadedAllInvoices)
            {
                _isNextPageRequestInProgress = true;
                // Cleared before each attempt so the retry row disappears while the retry runs.
                HasPaginationError = false;
                try
                {
                    _paginationRequestCancellationToken = new CancellationTokenSource();

                    _invoiceResults = await _invoicesService.FetchInvoicesNextPageAsync(
                                          _invoiceResults,
                                          _paginationRequestCancellationToken.Token);
                    var invoiceCellViewModels = _invoiceResults.Items.Select(
                        item => new SundryInvoiceCellViewModel(item, this)).ToList();
                    VehicleList.AddRangeWithResetEvent(invoiceCellViewModels);
                    OnPropertyChanged(nameof(HasLoadedAllInvoices));
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (OperationCanceledException)
                {
                }
                catch (ApiClient.ApiException)
                {
                    // Only the pagination row shows the error; ListViewState and the rows already
                    // loaded stay unchanged.
                    HasPaginationError = true;
                }
                finally
                {
                    _isNextPageRequestInProgress = false;
                }
            }
        }

        /// <summary>
        /// A null item is ignored. The cell's fees and registrations are copied into lists for the
        /// details screen. NavigationService is dereferenced here without a null check, so it must
        /// be assigned before a cell can be tapped.
        /// </summary>
        public void OnSeeDetailsTapped(SundryInvoiceCellViewModel? item)
        {
            if (item != null)
            {
                SundryInvoiceDetailsViewModel.Input input = new SundryInvoiceDetailsViewModel.Input
                {
                    InvoiceId = item.InvoiceId,
                    InvoiceTypeVm = item.InvoiceTypeViewModel,
                    PaymentStatus = item.InvoiceStatusText,
                    PaymentLink = item.PaymentLink,
                    ChargeReasons = item.FeesDescription.ToList(),
                    VrmList = item.RegistrationItems.ToList(),
                };

                NavigationService.NavigateToInvoiceDetails(input);
                LogViewInvoiceAction(item);
            }
        }
        #endregion

        #region Private helpers

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenName, null);
        }

        /// <summary>
        /// The sort name falls back from the user's key to the server's selected option, then to
        /// "InvoiceDateDescending".
        /// </summary>
        private void LogApiCallCompleteAction()
        {
            var extraState = new Dictionary<string, string>
            {
                ["number-of-results"] = _invoiceResults.TotalResultCount.ToString(),
                ["SortOptionName"] = SortOptionKey ?? _invoiceResults?.SortOptions?.Selected ?? "InvoiceDateDescending",
            };
            _analyticsLogger.LogAction(ApiCallCompleteActionName, extraState);
        }

        private void LogFilterSuccessfulAction()
        {
            var extraState = new Dictionary<string, string>
            {
                ["number-of-results"] = _invoiceResults != null ? _invoiceResults.TotalResultCount.ToString() : "0",
                ["Free_Search_Text"] = FreeTextSearchQuery,
            };
            _analyticsLogger.LogAction(FilterSuccessfulActionName, extraState);
        }

        private void LogFilterUnsuccessfulAction()
        {
            var extraState = new Dictionary<string, string>
            {
                ["Free_Search_Text"] = FreeTextSearchQuery,
            };
            _analyticsLogger.LogAction(FilterUnsuccessfulActionName, extraState);
        }

        private void LogSortByAction()
        {
            var extraState = new Dictionary<string, string>
            {
                ["number-of-results"] = _invoiceResults != null ? _invoiceResults.TotalResultCount.ToString() : "0",
                ["SortOptionName"] = SortOptionKey ?? _invoiceResults?.SortOptions?.Selected ?? "InvoiceDateDescending",
            };
            _analyticsLogger.LogAction(SortbyActionName, extraState);
        }

        /// <summary>
        /// Sends the invoice's registrations and fees joined with "|", its lowercased status joined
        /// to its amount with "|", and the overdue days from GetOverdueDays.
        /// </summary>
        private void LogViewInvoiceAction(SundryInvoiceCellViewModel item)
        {
            var extraState = new Dictionary<string, string>
            {
                ["number-of-results"] = _invoiceResults.TotalResultCount.ToString(),
                ["SortOptionName"] = SortOptionKey ?? "InvoiceDateDescending",
                ["number-of-vrms"] = item.RegistrationItems.Count().ToString(),
                ["vrm-list"] = string.Join("|", item.RegistrationItems),
                ["charge-reason"] = string.Join("|", item.FeesDescription),
                ["invoice-status-amount"] = item.InvoiceStatusText.ToLowerInvariant() + "|" + item.InvoiceAmount,
                ["invoice-number"] = item.InvoiceNumber,
                ["days-overdue"] = GetOverdueDays(item.DueDate, item.InvoiceStatusText.ToLower()),
                ["invoice-type"] = "sundry",
            };
            _analyticsLogger.LogAction(ViewInvoiceActionName, extraState);
        }

        private void LogViewPurchasesAction()
        {
            _analyticsLogger.LogAction(ViewPurchasesActionName);
        }

        private void LogErrorAction(string error)
        {
            var extraState = new Dictionary<string, string>
            {
                ["error"] = error,
            };
            _analyticsLogger.LogAction(ErrorActionName, extraState);
        }

        /// <summary>
        /// The lowercased tab title is the action name itself, with the same result count and sort
        /// name fields as the sort event.
        /// </summary>
        private void LogTabSelectedAction(string tab)
        {
            var extraState = new Dictionary<string, string>
            {
                ["number-of-results"] = _invoiceResults != null ? _invoiceResults.TotalResultCount.ToString() : "0",
                ["SortOptionName"] = SortOptionKey ?? _invoiceResults?.SortOptions?.Selected ?? "InvoiceDateDescending",
            };
            _analyticsLogger.LogAction(tab, extraState);
        }

        /// <summary>
        /// Whole days between today and the due date; for example, due three days ago and not
        /// "paid" gives "3", while a paid invoice or one not yet due gives "0".
        /// </summary>
        private string GetOverdueDays(DateTime dueDate, string invoiceStatus)
        {
            var overdueTime = DateTime.Today - dueDate;
            if (overdueTime.Days > 0 && invoiceStatus != "paid")
            {
                return overdueTime.Days.ToString();
            }

            return "0";
        }

        /// <summary>
        /// Each tab helper replaces _searchQuery with a fresh Sundry query, so a later sort change
        /// reuses the current tab's filters; Due adds Payment=Unpaid and Paid adds Payment=Paid.
        /// </summary>
        private async Task ViewAnySundryInvoices()
        {
            _searchQuery = new SearchQuery();
            _searchQuery.UpdateFilterQuery("Type", new List<string> { "Sundry" });
            await FetchFirstResultsPageAsync();
        }

        private async Task ViewDueSundryInvoices()
        {
            _searchQuery = new SearchQuery();
            _searchQuery.UpdateFilterQuery("Type", new List<string> { "Sundry" });
            _searchQuery.UpdateFilterQuery("Payment", new List<string> { "Unpaid" });
            await FetchFirstResultsPageAsync();
        }

        private async Task ViewPaidSundryInvoices()
        {
            _searchQuery = new SearchQuery();
            _searchQuery.UpdateFilterQuery("Type", new List<string> { "Sundry" });
            _searchQuery.UpdateFilterQuery("Payment", new List<string> { "Paid" });
            await FetchFirstResultsPageAsync();
        }

        /// <summary>
        /// Logs before navigating and passes the current key; the chosen option comes back through
        /// the SortOptionKey setter, which reloads the list.
        /// </summary>
        [RelayCommand]
        void NavigateToSortOptions()
        {
            LogSortByAction();
            NavigationService?.NavigateToSortOptions(new SundryInvoicesSortViewModel.Input { SelectedOption = SortOptionKey });
        }

        [RelayCommand]
        void SearchButtonTapped()
        {
            SearchViewVisible = true;
            SearchViewFocused = true;
        }

        [RelayCommand]
        async Task OnSearchConfirmed()
        {
            SearchViewState.CurrentState = ViewState.State.Loading;
            try
            {
                var searchQuery = new SearchQuery();
                searchQuery.UpdateFilterQuery("Type", new List<string> { "Sundry" });
                var results = await _invoicesService.FetchInvoicesAsync(searchQuery, SortOptionKey, FreeTextSearchQuery);
                if (results.Items.Any() == false)
                {
                    HasImageForSearchNoContent = true;
                    // The no-results title includes the search text.
                    SearchNoContentTitle = string.Format(AppResources.SundryInvoiceSearchNoResultsTitle, FreeTextSearchQuery);
                    SearchViewState.CurrentState = ViewState.State.NoContent;
                    return;
                }

                // Cleared before focus is dropped so OnSearchViewFocusedChanged does not start an
                // Any reload that would overwrite these search results.
                _tabChangedWhileSearchFocused = false;
                SearchViewFocused = false;
                // The overlay stays open while search text remains, and closes only when the text
                // is empty.
                if (string.IsNullOrEmpty(FreeTextSearchQuery))
                {
                    SearchViewVisible = false;
                }

                _searchQuery = searchQuery;
                _invoiceResults = results;
                var invoiceCellViewModels = _invoiceResults.Items.Select(item => new SundryInvoiceCellViewModel(item, this)).ToList();
                VehicleList.Reset(invoiceCellViewModels);
                TabList.Values[0].Title = $"{GetTabTitle(0)} ({_invoiceResults.TotalResultCount})";
                ListViewState.CurrentState = ViewState.State.Content;
                OnPropertyChanged(nameof(HasLoadedAllInvoices));
                LogFilterSuccessfulAction();
            }
            catch (RalteMexService.CasAccountException)
            {
                LogErrorAction("Cas account number");
                SearchViewState.CurrentState = ViewState.State.Error;
            }
            catch (ApiClient.ApiException)
            {
                SearchViewState.CurrentState = ViewState.State.Error;
                LogFilterUnsuccessfulAction();
            }
        }

        [RelayCommand]
        void OnClearSearchText()
        {
            // Clearing the text does not reload; the list changes only on the next search, tab
            // change or sort.
            FreeTextSearchQuery = null;
        }

        [RelayCommand]
        async Task OnRetryPagination()
        {
            await FetchNextPageAsync();
        }

        [RelayCommand]
        async Task OnErrorPrimaryButtonTapped()
        {
            if (ShouldDisplayCasAccountError)
            {
                _urlOpener.OpenUrl(_appConfiguration.ContactUsLink);
            }
            else
            {
                await FetchFirstResultsPageAsync();
            }
        }


        [RelayCommand]
        void OnErrorSecondaryButtonTapped()
        {
            _urlOpener.OpenUrl(_appConfiguration.ContactUsLink);
        }

        [RelayCommand]
        void OnNoContentButtonTapped()
        {
            LogViewPurchasesAction();
            NavigationService?.NavigateToPurchases();
        }

        /// <summary>
        /// Fire-and-forget reload after the sort key changes.
        /// </summary>
        private async void OnSortApplied()
        {
            await FetchFirstResultsPageAsync();
        }

        /// <summary>
        /// Reacts only to SelectedValue changes. Identifier 0 loads Any, 1 loads Due and any other
        /// value loads Paid. Logging runs after the fetch completes, so the logged count reflects
        /// the new results.
        /// </summary>
        private async void OnTabViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TabList.SelectedValue))
            {
                // Prevent the request from firing when clearing search field
                if (SearchViewFocused)
                {
                    _tabChangedWhileSearchFocused = true;
                    return;
                }

                if (TabList.SelectedValue.TabIndentifier == 0)
                {
                    await ViewAnySundryInvoices();
                    LogTabSelectedAction(AppResources.SundryInvoicesAny.ToLower());
                }
                else if (TabList.SelectedValue.TabIndentifier == 1)
                {
                    await ViewDueSundryInvoices();
                    LogTabSelectedAction(AppResources.SundryInvoicesDue.ToLower());
                }
                else
                {
                    await ViewPaidSundryInvoices();
                    LogTabSelectedAction(AppResources.SundryInvoicesPaid.ToLower());
                }
            }
        }

        /// <summary>
        /// Base tab title without a count; an unknown identifier yields an empty string.
        /// </summary>
        string GetTabTitle(int tabIndentifier)
        {
            switch (tabIndentifier)
            {
                case 0:
                    return AppResources.SundryInvoicesAny;
                case 1:
                    return AppResources.SundryInvoicesDue;
                case 2:
                    return AppResources.SundryInvoicesPaid;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs on every focus change, true or false. It resets the overlay to its initial empty
        /// message and selects the Any tab; while the field is focused, that tab change only sets
        /// the flag. When focus is lost with the flag set, Any is reloaded without awaiting the
        /// task.
        /// </summary>
        partial void OnSearchViewFocusedChanged(bool value)
        {
            SearchNoContentTitle = AppResources.SundryInvoiceSearchInitialNoContentTitle;
            HasImageForSearchNoContent = false;
            SearchViewState.CurrentState = ViewState.State.NoContent;
            TabList.SelectedValue = TabList.Values[0];
            if (!value && _tabChangedWhileSearchFocused)
            {
                _tabChangedWhileSearchFocused = false;
                _ = ViewAnySundryInvoices();
            }
        }
        #endregion
    }
}
