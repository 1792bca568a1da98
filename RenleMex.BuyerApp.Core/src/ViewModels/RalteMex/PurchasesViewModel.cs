/*
 * Backs a paged list of the buyer's purchases. The first page is loaded through IRalteMexService
 * using the applied filter chips and a query object, and later pages are appended on scroll
 * without repeating cells already listed. Two cancellation sources keep the first-page request
 * apart from pagination: a new first-page load cancels both and clears the list, and flags stop a
 * next-page fetch from overlapping either kind of request. Each response drives the view state,
 * the count header, a payment-service banner and analytics events. Navigation goes through an
 * INavigationService set by the host, and every navigation call is skipped while it is null.
 */
using System.Diagnostics.CodeAnalysis;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

using Resx = RenleMex.BuyerApp.Core.Resx.AppResources;
using static ClaimsExtensions;
/// <summary>
/// Passes itself as the listener to each PurchaseCellViewModel it creates and to the
/// FilterChipsViewModel, so invoice taps and chip changes come back here.
/// </summary>
public class PurchasesViewModel : ViewModelBase, PurchaseCellViewModel.IPurchaseCellListener, FilterChipsViewModel.IFilterChipsViewModelListener
{
	private const string ScreenState = "My_purchases";
	private const string ApiCallCompleteActionName = "api-call-complete|my_purchases";
	private const string FilterOpenAction = "Filter_open";
	private const string ViewInvoiceActionName = "Invoice_Modal_Opened";
	/// <summary>
	/// Added as the CID query parameter of the contact-us link in
	/// PaymentServiceUnavailableContactLink.
	/// </summary>
	private const string ContactLinkCampaignId = "bap|obrovio|buyer-app|technical|payment-service-unavailable|my-purchases|contact-us";

	private const string AllFacets = "All_facets";
	private const string SortKey = "sort_by";
	private const string DateRangeKey = "date_filter";
	private const string NumberOfVrms = "number-of-vrms";

	private const string ErrorActionName = "error";
	private const string RetryActionName = "retry";
	private const string ErrorReason = "Error";

	private const string DateRangeToday = "1";

	private readonly IAppConfiguration _appConfiguration;
	private IAnalyticsLogger _analyticsLogger;
	private IRalteMexService _ralteMexService;
	private CancellationTokenSource _cancellationTokenSource;
	/// <summary>
	/// Kept apart from _cancellationTokenSource so a new first-page load can cancel in-flight
	/// pagination, and leaving the screen can cancel both.
	/// </summary>
	private CancellationTokenSource _paginationRequestCancellationToken;
	private string _purchasedVehiclesCountHeader;
	private PurchaseCellViewModel _selectedItem;
	private bool _shouldDisplayServicesUnavailable;
	/// <summary>
	/// These two flags are set for the length of a request and cleared in finally;
	/// FetchNextPageAsync checks both so only one page request runs into the list at a time.
	/// </summary>
	private bool _isFirstPageRequestInProgress;
	private bool _isNextPageRequestInProgress;
	private bool _hasPaginationError;
	private bool _hasCasError;
	/// <summary>
	/// Latest response only: each next page replaces it, so its Results hold just that page while
	/// PurchaseCells accumulates. Sort, date-range options and the total count are always read from
	/// the newest page.
	/// </summary>
	private Purchases _purchases;

	public ViewState ListViewState { get; } = new();

	private void LogViewWillAppear() => _analyticsLogger.LogState(ScreenState);

	private void LogFilterOpenAction() => _analyticsLogger.LogAction(FilterOpenAction);

	private void LogApiCallComplete(string appliedFilters)
	{
		// Reads _purchases, so it is only called after a first page has arrived.
		Dictionary<string, string> analyticsParams = new Dictionary<string, string>
		{
			[NumberOfVrms] = _purchases.TotalResultCount.ToString(),
			[AllFacets] = appliedFilters,
			[SortKey] = _purchases.SortOptions.Selected,
			[DateRangeKey] = _purchases.DateRangeOptions.Selected
		};
		_analyticsLogger.LogAction(ApiCallCompleteActionName, analyticsParams);
	}

	private void LogViewInvoiceTappedAction(PurchaseItem purchaseItem) => _analyticsLogger.LogAction(ViewInvoiceActionName, CreateVehicleDetailsParameters(purchaseItem));

	private void LogError(string errorReason)
	{
		Dictionary<string, string> analyticsParams = new Dictionary<string, string>
		{
			[ErrorReason] = errorReason
		};
		_analyticsLogger.LogAction(ErrorActionName, analyticsParams);
	}

	private void LogRetryAction(string errorReason)
	{
		Dictionary<string, string> analyticsParams = new Dictionary<string, string>
		{
			[ErrorReason] = errorReason
		};
		_analyticsLogger.LogAction(RetryActionName, analyticsParams);
	}

	private Dictionary<string, string> CreateVehicleDetailsParameters(PurchaseItem purchaseItem)
	{
		return new Dictionary<string, string>
		{
			["VRM"] = purchaseItem.Vrm,
			["vehicle-type"] = purchaseItem.VehicleType,
			["SaleCode"] = purchaseItem.SaleCode,
			["LotNumber"] = purchaseItem.LotNumber,
			["InvoiceStatus"] = purchaseItem.InvoiceTypeRaw
		};
	}
	/// <summary>
	/// Field initializers such as _filterQuery and _chipOrderPriorityDictionary run before this
	/// body, so both are ready when the chip view model is built and the default date range is set.
	/// </summary>
	public PurchasesViewModel(IRalteMexService ralteMexService,
		IAppConfiguration appConfiguration,
		IAnalyticsLogger analyticsLogger)
	{
		_analyticsLogger = analyticsLogger;

		_ralteMexService = ralteMexService;
		_appConfiguration = appConfiguration;

		Title = Resx.PurchasesTitle;

		PurchaseCells = new SmartObservableCollection<PurchaseCellViewModel>();
		FilterChipCellsViewModel = new FilterChipsViewModel(_analyticsLogger,
			_chipOrderPriorityDictionary,
			this);

		RetryLoadingPageCommand = new RelayCommand(async () => await FetchNextPageAsync());
		// Enabled only in the Content and NoContent states; the CurrentViewState setter re-raises
		// CanExecuteChanged whenever the state moves.
		FilterTappedCommand = new RelayCommand(NavigateToFilterPurchases, () => CanApplyFilters);
		ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);
		RefreshTappedCommand = new RelayCommand(async () => await FetchPurchasesAsync());
		DismissPaymentUnavailableTappedCommand = new RelayCommand(OnDismissBannerTapped);

		// Applies "30" only when the query has no date range yet. SetupWithState can overwrite it
		// later, and a successful fetch replaces it with the server's selection.
		_filterQuery.SelectedDateRange ??= "30";
	}

	public string Title { get; }

	public string FilterButtonTitle => Resx.FilterButtonTitle;

	public string LoadingText => Resx.LoadingPurchases;

	public string NoContentText => FilterChipCellsViewModel.HasAppliedFilters
		? Resx.NoResultsAfterFilterTitle
		: Resx.PurchasesNoContentText;

	public string NoContentTitle => FilterChipCellsViewModel.HasAppliedFilters
		? Resx.NoResultsAfterFilterMessage
		: Resx.PurchasesNoContentTitle;

	public bool ShouldDisplayCasErrorView
	{
		get => _hasCasError;
		private set => Set(ref _hasCasError, value);
	}

	public string CasErrorTitle => Resx.CasErrorTitle;

	public string CasErrorMessage => Resx.CasErrorMessage;

	public string CasErrorEmail => Resx.CasErrorEmail;

	public string DefaultErrorTitle => Resx.ErrorViewTitle;

	public string DefaultErrorMessage => Resx.ErrorViewDetails;

	public string RetryButtonTitle => Resx.TryAgain;

	public string PaymentServiceUnavailableTitle => Resx.PaymentServicesUnavailableTitle;

	public string PaymentServiceUnavailableText => Resx.PaymentServicesUnavailableText;

	public string PaymentServiceUnavailableContactButtonTitle => Resx.PaymentServicesUnavailableContactButtonTitle;

	/// <summary>
	/// Adds the campaign id as CID to the configured contact link, then encodes the whole URI.
	/// </summary>
	public string PaymentServiceUnavailableContactLink => _appConfiguration.ContactUsLink
		.UriAddQuery("CID", ContactLinkCampaignId)
		.UriEncode();

	public string PaymentServiceUnavailableRefreshButtonTitle => Resx.PaymentServicesUnavailableRefreshButtonTitle;

	public string PaymentServiceUnavailableDismissButtonTitle => Resx.PaymentServicesUnavailableDismissButtonTitle;

	public string PurchasedVehiclesCountHeader
	{
		get => _purchasedVehiclesCountHeader;
		private set => Set(ref _purchasedVehiclesCountHeader, value);
	}

	public string PurchasedVehiclesCount { get; private set; }

	/// <summary>
	/// Assigning a cell triggers navigation right away; assigning null only stores it and navigates
	/// nowhere.
	/// </summary>
	public PurchaseCellViewModel SelectedItem
	{
		get => _selectedItem;
		set
		{
			_selectedItem = value;
			HandleVehicleSelection(_selectedItem);
		}
	}

	public RelayCommand ErrorButtonTappedCommand { get; }
	public RelayCommand RetryLoadingPageCommand { get; }

	public RelayCommand FilterTappedCommand { get; }
	public RelayCommand RefreshTappedCommand { get; }
	public RelayCommand DismissPaymentUnavailableTappedCommand { get; }

	public SmartObservableCollection<PurchaseCellViewModel> PurchaseCells { get; }

	public FilterChipsViewModel FilterChipCellsViewModel { get; }

	public INavigationService NavigationService { get; set; }

	/// <summary>
	/// False before any page has arrived, because _purchases is still null.
	/// </summary>
	public bool HasLoadedAllPurchases => _purchases != null && !_purchases.HasNextPageLink();

	public bool HasPaginationError
	{
		get => _hasPaginationError;
		private set => Set(ref _hasPaginationError, value);
	}

	public string FooterLoadingLabelText => Resx.LoadingMoreFooterText;

	public string FooterErrorLabelText => Resx.GenericErrorMessage;

	public string FooterRetryLabelText => Resx.TryAgain;

	public bool ShouldDisplayPaymentServicesUnavailable
	{
		get => _shouldDisplayServicesUnavailable;
		set => Set(ref _shouldDisplayServicesUnavailable, value);
	}

	/// <summary>
	/// All state changes should go through this setter rather than ListViewState directly, or the
	/// filter button's enabled state goes stale.
	/// </summary>
	private ViewState.State CurrentViewState
	{
		get => ListViewState.CurrentState;
		set
		{
			ListViewState.CurrentState = value;
			FilterTappedCommand.RaiseCanExecuteChanged();
		}
	}

	private bool CanApplyFilters => ListViewState.CurrentState is ViewState.State.Content or ViewState.State.NoContent;

	/// <summary>
	/// Reset at the start of every first-page fetch, so a dismissed banner can reappear after a
	/// refresh or filter change.
	/// </summary>
	private bool PaymentUnavailableBannerDismissed { get; set; }

	public void ViewWillAppear()
	{
		LogViewWillAppear();
	}

	public void ViewDidDisappear()
	{
		// A cancelled request returns without touching the view state.
		_cancellationTokenSource?.Cancel();
		_paginationRequestCancellationToken?.Cancel();
	}

	public async void ViewDidLoad()
	{
		await FetchPurchasesAsync();
	}

	/// <summary>
	/// Steps run in order: show Loading, forget the banner dismissal, cancel both pending requests,
	/// make a fresh token, then clear the cells before awaiting.
	/// </summary>
	public virtual async Task FetchPurchasesAsync()
	{
		CurrentViewState = ViewState.State.Loading;
		PaymentUnavailableBannerDismissed = false;
		// Asks any in-flight next page to stop so it does not append onto the list about to be
		// cleared.
		_paginationRequestCancellationToken?.Cancel();
		_cancellationTokenSource?.Cancel();
		_cancellationTokenSource = new CancellationTokenSource();
		PurchaseCells.Clear();

		try
		{
			// Makes FetchNextPageAsync return early while this request is pending.
			_isFirstPageRequestInProgress = true;
			_purchases = await _ralteMexService.FetchPurchasesAsync(FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>, _filterQuery.AdditionalQuery, _cancellationTokenSource.Token);
			CheckForDegradedServices();
			List<PurchaseCellViewModel> purchaseCells = _purchases.Results.Select(purchase => new PurchaseCellViewModel(purchase, this)).ToList();

			// The server's selected date range and sort become the local query, so options chosen
			// by the server carry into the next request and the saved state.
			_filterQuery.SelectedDateRange = _purchases.DateRangeOptions.Selected;
			_filterQuery.SelectedSortOption = _purchases.SortOptions.Selected;

			PurchasedVehiclesCount = _purchases.TotalResultCount.ToString();
			// Must follow the query update above, because the header looks up the date-range label
			// by _filterQuery.SelectedDateRange.
			PurchasedVehiclesCountHeader = FormatPurchasedVehiclesNumber();
			PurchaseCells.Reset(purchaseCells);

			// HasLoadedAllPurchases is computed, so bindings are told by hand after _purchases
			// changes.
			RaisePropertyChanged(nameof(HasLoadedAllPurchases));
			var appliedFilters = FilterChipCellsViewModel.AppliedFilters?.ComputeAppliedFilters();
			LogApiCallComplete(appliedFilters);
			// Set last, once cells and header are ready. Example: zero results gives NoContent,
			// which still enables the filter button.
			CurrentViewState = _purchases.Results.Any() ? ViewState.State.Content : ViewState.State.NoContent;
		}
		catch (OperationCanceledException)
		{
			return;
		}
		catch (RequestCanceledDueToNoReauthException)
		{
			return;
		}
		catch (ApiException)
		{
			// A generic API failure clears the CAS flag, so the error button retries the request
			// instead of opening email.
			LogError("Purchases list request");
			ShouldDisplayCasErrorView = false;
			CurrentViewState = ViewState.State.Error;
		}
		catch (RalteMexService.CasAccountException)
		{
			// A CAS account failure turns the error view and its button into the contact-by-email
			// path.
			LogError("Cas account number");
			ShouldDisplayCasErrorView = true;
			CurrentViewState = ViewState.State.Error;
		}
		finally
		{
			_isFirstPageRequestInProgress = false;
		}
	}

	public async void OnListScrolledToBottom()
	{
		await FetchNextPageAsync();
	}

	public virtual async Task FetchNextPageAsync()
	{
		// Example: while a first-page load is pending, or once the latest page has no next link,
		// scrolling to the bottom does nothing.
		if (_isFirstPageRequestInProgress || _isNextPageRequestInProgress || HasLoadedAllPurchases)
		{
			return;
		}

		_isNextPageRequestInProgress = true;
		HasPaginationError = false;
		try
		{
			_paginationRequestCancellationToken = new CancellationTokenSource();
			// Sends the previous response to the service; its next-page link is the one
			// HasLoadedAllPurchases checks.
			_purchases = await _ralteMexService.FetchNextPurchasesPageAsync(_purchases, _paginationRequestCancellationToken.Token);
			CheckForDegradedServices();
			// Except uses PurchasesVrmEqualityComparer, so a new cell equal to one already listed
			// is dropped. Except also keeps only one of equal cells within the page. Example:
			// listed {A}, page {A, B} appends only B.
			List<PurchaseCellViewModel> purchaseCells = _purchases.Results.Select(item => new PurchaseCellViewModel(item, this))
				.Except(PurchaseCells, new PurchasesVrmEqualityComparer())
				.ToList();
			PurchaseCells.AddRangeWithResetEvent(purchaseCells);
			RaisePropertyChanged(nameof(HasLoadedAllPurchases));
		}
		catch (RequestCanceledDueToNoReauthException)
		{
			return;
		}
		catch (OperationCanceledException)
		{
			return;
		}
		catch (ApiException)
		{
			// Shown in the list footer; the retry command calls this method again, which clears
			// the flag before requesting.
			HasPaginationError = true;
		}
		finally
		{
			_isNextPageRequestInProgress = false;
		}
	}

	public void OnFiltersDismissed()
	{
		LogViewWillAppear();
	}

	/// <summary>
	/// Changes only the date range and keeps the current chips and sort.
	/// </summary>
	public async void OnFiltersApplied(string dateRange)
	{
		_filterQuery.SelectedDateRange = dateRange;
		await FetchPurchasesAsync();
	}

	/// <summary>
	/// Called when the chips change. The no-content texts depend on HasAppliedFilters, so they are
	/// refreshed before reloading.
	/// </summary>
	public async void OnFiltersUpdated()
	{
		RaisePropertyChanged(nameof(NoContentTitle));
		RaisePropertyChanged(nameof(NoContentText));
		await FetchPurchasesAsync();
	}

	/// <summary>
	/// Replaces chips, sort and date range together, then reloads from the first page.
	/// </summary>
	public async void OnFiltersApplied(Dictionary<string, List<string>> filters, string sortOption, string dateRange)
	{
		_filterQuery.SelectedDateRange = dateRange;
		_filterQuery.SelectedSortOption = sortOption;
		FilterChipCellsViewModel.SetAppliedFilters(filters);
		RaisePropertyChanged(nameof(NoContentTitle));
		RaisePropertyChanged(nameof(NoContentText));
		await FetchPurchasesAsync();
	}

	public void OnViewInvoiceTapped(PurchaseCellViewModel purchaseCellViewModel)
	{
		LogViewInvoiceTappedAction(purchaseCellViewModel.PurchaseItem);

		InvoiceDetailsViewModel.Input input = new()
		{
			Invoice = purchaseCellViewModel.PurchaseItem.Invoice,
			InvoiceType = purchaseCellViewModel.PurchaseItem.InvoiceType,
			InvoiceTypeRaw = purchaseCellViewModel.PurchaseItem.InvoiceTypeRaw,
			Vrm = purchaseCellViewModel.PurchaseItem.Vrm,
			VehicleType = purchaseCellViewModel.PurchaseItem.VehicleType,
			SaleCode = purchaseCellViewModel.PurchaseItem.SaleCode,
			LotNumber = purchaseCellViewModel.PurchaseItem.LotNumber,
			DeliveryStatus = purchaseCellViewModel.PurchaseItem.DeliveryStatus,
			IsCentralOffsiteLocation = purchaseCellViewModel.PurchaseItem.IsCentralOffsiteLocation,
			SaleResultItemIdentifier = purchaseCellViewModel.PurchaseItem.SaleResultItemIdentifier,
			Location = purchaseCellViewModel.PurchaseItem.Location,
			SaleDate = purchaseCellViewModel.PurchaseItem.SaleDate
		};
		NavigationService?.NavigateToInvoiceDetails(input);
	}

	/// <summary>
	/// Pairs with GetCurrentState to restore filters, sort and date range; it does not fetch by
	/// itself.
	/// </summary>
	public void SetupWithState(GenericSortFilterState state)
	{
		FilterChipCellsViewModel.SetAppliedFilters(state.AppliedFilters);
		_filterQuery.SelectedSortOption = state.CurrentSortOptionKey;
		_filterQuery.SelectedDateRange = state.CurrentDateRangeOptionKey;
	}

	public GenericSortFilterState GetCurrentState()
	{
		return new GenericSortFilterState
		{
			AppliedFilters = FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>,
			CurrentSortOptionKey = _filterQuery.SelectedSortOption,
			CurrentDateRangeOptionKey = _filterQuery.SelectedDateRange
		};
	}

	/// <summary>
	/// Evaluated after every page. The banner shows if either named service is degraded and the
	/// user has not dismissed it since the last first-page load.
	/// </summary>
	private void CheckForDegradedServices()
	{
		if (PaymentUnavailableBannerDismissed == false && (_purchases.DegradedServices.Contains("InvoiceService") || _purchases.DegradedServices.Contains("OpenBankingService")))
		{
			ShouldDisplayPaymentServicesUnavailable = true;
		}
		else
		{
			ShouldDisplayPaymentServicesUnavailable = false;
		}
	}

	private string FormatPurchasedVehiclesNumber()
	{
		// The label is lower-cased to fit inside the plural sentence.
		string dateRangeLabel = _purchases.DateRangeOptions.Options.FirstOrDefault(option => option.Key == _filterQuery.SelectedDateRange).Label.ToLowerInvariant();

		int numberOfVehicles = _purchases.TotalResultCount;

		// Example: a total of 1 gives the singular text without the label; a total of 12 formats
		// 12 and the label into the plural text.
		return numberOfVehicles == 1
			? Resx.PurchasesShowingCountSingular
			: string.Format(Resx.PurchasesShowingCountPlural, _purchases.TotalResultCount, dateRangeLabel);
	}

	private void NavigateToFilterPurchases()
	{
		LogFilterOpenAction();

		// Copies the dictionary so the filter screen can change entries without touching the
		// chips' map. The lists inside are still shared.
		Dictionary<string, List<string>> filtersMap = FilterChipCellsViewModel.AppliedFilters != null
			? new Dictionary<string, List<string>>(
				(FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>)!)
			: new Dictionary<string, List<string>>();


		// Safe to read _purchases here, because the command is enabled only in Content or
		// NoContent, which are reached only after a successful fetch.
		PurchasesFilterViewModel.PurchasesFilterInput input = new()
		{
			SelectedDateRangeKey = _purchases.DateRangeOptions.Selected,
			DateRanges = _purchases.DateRangeOptions.Options,
			SelectedSortOptionKey = _purchases.SortOptions.Selected,
			SortOptions = _purchases.SortOptions.Options,
			AppliedFilters = filtersMap
		};
		NavigationService?.NavigateToFilters(input);
	}

	private void NavigateToEmailClient()
	{
		NavigationService?.NavigateToEmail();
	}

	private void OnDismissBannerTapped()
	{
		PaymentUnavailableBannerDismissed = true;
		ShouldDisplayPaymentServicesUnavailable = false;
	}

	/// <summary>
	/// The same button either opens email, for the CAS error, or reloads the first page, for other
	/// errors.
	/// </summary>
	private async void OnErrorButtonTapped()
	{
		if (ShouldDisplayCasErrorView)
		{
			LogRetryAction("Cas account number");
			NavigateToEmailClient();
		}
		else
		{
			LogRetryAction("Purchases list request");
			await FetchPurchasesAsync();
		}
	}

	private void HandleVehicleSelection(PurchaseCellViewModel selectedItem)
	{
		if (selectedItem == null) return;

		VehicleDetailsViewInput vehicleDetailsViewInput = new(selectedItem.PurchaseItem);
		PurchaseDetailsViewInput purchaseDetailsViewInput = new()
		{
			VehicleDetailsViewInput = vehicleDetailsViewInput,
			Invoice = selectedItem.PurchaseItem.Invoice,
			InvoiceType = selectedItem.PurchaseItem.InvoiceType,
			InvoiceTypeRaw = selectedItem.PurchaseItem.InvoiceTypeRaw,
			DeliveryStatus = selectedItem.PurchaseItem.DeliveryStatus,
			IsCentralOffsiteLocation = selectedItem.PurchaseItem.IsCentralOffsiteLocation,
			SaleResultItemIdentifier = selectedItem.PurchaseItem.SaleResultItemIdentifier,
			Location = selectedItem.PurchaseItem.Location
		};

		// Post-sale vehicle details need both an inventory id and a bid timestamp. Otherwise the
		// purchase details screen is used.
		if (!string.IsNullOrEmpty(vehicleDetailsViewInput.InventoryId) &&
		    !string.IsNullOrEmpty(vehicleDetailsViewInput.BidTimestamp))
		{
			NavigationService?.NavigateToPostSaleVehicleDetails(vehicleDetailsViewInput);
		}
		else
		{
			NavigationService?.NavigateToPurchaseDetails(purchaseDetailsViewInput);
		}
	}

	private readonly PurchasesFilterQuery _filterQuery = new();
	/// <summary>
	/// Ordering priorities keyed by filter name, handed to FilterChipsViewModel when it is built.
	/// </summary>
	private Dictionary<string, int> _chipOrderPriorityDictionary = new()
	{
		{
			"Payment", 0
		},
		{
			"Eligibility", 1
		},
		{
			"Make", 2
		},
		{
			"Model", 3
		},
		{
			"Location", 4
		}
	};

	/// <summary>
	/// Implemented by the host platform and assigned to NavigationService; every call site
	/// tolerates it being unset.
	/// </summary>
	public interface INavigationService
	{
		void NavigateToFilters(PurchasesFilterViewModel.PurchasesFilterInput input);
		void NavigateToEmail();
		void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input);
		void NavigateToPurchaseDetails(PurchaseDetailsViewInput input);
		void NavigateToPostSaleVehicleDetails(VehicleDetailsViewInput input);
	}
}
