/*
 * Loads one category of a buyer's vehicle deliveries from IDeliveriesService, turns each vehicle
 * into a cell view model and moves the screen through loading, content, no-content and error
 * states. ViewDidLoad starts the first-page fetch. Scrolling to the bottom appends further pages,
 * built from the previous response. Sort choices, error retries and finished payments reload from
 * the first page. Both fetch paths share _deliveries, two in-progress flags and two cancellation
 * token sources, so a new first-page fetch cancels pending requests. Cell taps and sort picks go
 * out through NavigationService, and screen states, API results and errors are sent to the
 * analytics logger.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries;

using Analytics;
using ApiClient;
using Core.Collections;
using Extensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Helpers;
using Resx;
using Search;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Views;
using RalteMex;
using Api.Data.BuyerApi;

public class DeliveryVehiclesViewModel : ViewModelBase, DeliveryVehicleCellViewModel.IDeliveryCellListener
{
    /// <summary>
    /// Screen-state keys that ViewWillAppear logs, one for each DeliveryCategory.
    /// </summary>
    private const string RequestedScreenState = "delivery:status:requested";
    private const string ScheduledScreenState = "delivery:status:scheduled";
    private const string DeliveredScreenState = "delivery:status:delivered";
    private const string CancelledScreenState = "delivery:status:cancelled";

    /// <summary>
    /// Analytics action names and parameter keys used by the Log helpers below.
    /// </summary>
    private const string SortByActionName = "Sort_by";
    private const string DeliverySort = "delivery-sort";
    private const string InvoicePayByCardActionName = "Invoicepaybycard";
    private const string ViewPurchasesActionName = "view-purchases";
    private const string Vrm = "VRM";
    private const string VehicleType = "vehicle-type";
    private const string ApiCallCompleteActionName = "api-call-complete";
    private const string NumberOfVehiclesAvailable = "number-of-vehicles-available";
    private const string ErrorActionName = "error";
    private const string ErrorReason = "error-reason";
    private const string PresentOverdueDelivery = "overdue-delivery-is-present";
    private const string PageIndex = "page-index";

    private readonly IDeliveriesService _deliveriesService;

    private IAnalyticsLogger _analyticsLogger;

    /// <summary>
    /// Screen states are logged with no parameters.
    /// </summary>
    private void LogScreenState(string screenState)
    {
        _analyticsLogger.LogState(screenState, null);
    }

    /// <summary>
    /// The sort option's Name is logged under the "delivery-sort" key.
    /// </summary>
    private void LogSortAppliedAction(string sortDirection)
    {
        var item = new Dictionary<string, string>
        {
            { DeliverySort, sortDirection }
        };
        
        _analyticsLogger.LogAction(SortByActionName, item);
    }

    /// <summary>
    /// The caller passes the action name, which tells the purchases path from the invoice-payment
    /// path; both log VRM and vehicle type.
    /// </summary>
    private void LogDeliveryCellButtonTappedAction(string actionName, string vrm, string vehicleType)
    {
        var item = new Dictionary<string, string>
        {
            { Vrm, vrm },
            { VehicleType, vehicleType }
        };
        
        _analyticsLogger.LogAction(actionName, item);
    }
    
    /// <summary>
    /// The vehicle total is added only for the first page, and the overdue flag only for the
    /// Scheduled category. Example: a first Scheduled page with 12 results logs
    /// number-of-vehicles-available "12", page-index "0" and overdue-delivery-is-present "True" or
    /// "False".
    /// </summary>
    private void LogApiCallCompleteAction(long pageIndex, bool presentOverdueDelivery, bool isFirstPage = false, long totalVehicleCount = default)
    {
        var item = new Dictionary<string, string?>();

        if (isFirstPage)
        {
            item[NumberOfVehiclesAvailable] = $"{totalVehicleCount}";
        }
        item[PageIndex] = $"{pageIndex}";
        
        if (_input.DeliveryCategory == DeliveryCategory.Scheduled)
            item[PresentOverdueDelivery] = $"{presentOverdueDelivery}";
        
        _analyticsLogger.LogAction(ApiCallCompleteActionName, item);
    }

    private void LogError(string errorReason)
    {
        var item = new Dictionary<string, string?>
        {
            { ErrorReason, errorReason },
        };
        
        _analyticsLogger.LogAction(ErrorActionName, item);
    }
    
    /// <summary>
    /// The sort command's can-execute reads the view state, which is why the CurrentViewState
    /// setter raises RaiseCanExecuteChanged. The retry command re-runs FetchNextPageAsync, so it
    /// retries pagination, not the first page.
    /// </summary>
    public DeliveryVehiclesViewModel(Input input, IDeliveriesService deliveriesService, IGuidContainer guidContainer, IAnalyticsLogger analyticsLogger)
    {
        _input = input;
        _analyticsLogger = analyticsLogger;
        _sessionIdContainer = guidContainer;
        _deliveriesService = deliveriesService;
        ViewState = new ViewState();
        DeliveryCells = new SmartObservableCollection<DeliveryVehicleCellViewModel>();
        ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);
        SortButtonCommand = new RelayCommand(SortButtonPressed, () => CanApplySortOption);
        ApplySortCommand = new RelayCommand<SortOptionCellViewModel>(ApplySort);
        RetryLoadingPageCommand = new RelayCommand(async () => await FetchNextPageAsync());
    }

    /// <summary>
    /// NavigationService is nullable, so every call through it uses ?. and does nothing while it is
    /// unset.
    /// </summary>
    public interface INavigationService
    {
        void NavigateToEmail();

        void NavigateToSortOptions();

        void NavigateToPayment(PaymentViewModel.PaymentInput paymentInput);

        void NavigateToPurchases();
    }

    public enum DeliveryCategory
    {
        Requested = 0,
        Scheduled = 1,
        Delivered = 2,
        Cancelled = 3,
    }

    /// <summary>
    /// The category chosen here selects the status filter, page title, no-content text, header text
    /// and logged screen state.
    /// </summary>
    public class Input
    {
        public DeliveryCategory DeliveryCategory { get; set; }
    }

    public INavigationService? NavigationService { get; set; }

    public ViewState ViewState { get; }

    public string Title
    {
        get { return PickPageTitle(); }
    }

    public string LoadingText => AppResources.DeliveriesPageLoadingText;

    public string NoContentTitle => AppResources.DeliveriesPageNoContentTitle;
    public string NoContentText => PickNoContentText();

    public string CasErrorTitle => AppResources.CasErrorTitle;
    public string CasErrorMessage => AppResources.CasErrorMessage;
    public string CasErrorEmail => AppResources.CasErrorEmail;

    public string DefaultErrorTitle => AppResources.GenericErrorTitle;
    public string DefaultErrorMessage => AppResources.DeliveriesPageGenericErrorText;
    public string RetryButtonTitle => AppResources.TryAgain;

    /// <summary>
    /// Before any response, _deliveries is null, so the comparison is null == false and yields
    /// false. It becomes true only when a response has no next-page link.
    /// </summary>
    public bool HasLoadedAllDeliveries => _deliveries?.HasNextPageLink() == false;
    
    public bool HasPaginationError
    {
        get => _hasPaginationError;
        private set => Set(ref _hasPaginationError, value);
    }
    public string FooterLoadingLabelText => AppResources.LoadingMoreFooterText;
    public string FooterErrorLabelText => AppResources.GenericErrorMessage;
    public string FooterRetryLabelText => AppResources.TryAgain;
    
    public SmartObservableCollection<DeliveryVehicleCellViewModel> DeliveryCells { get; }
    public SmartObservableCollection<SortOptionCellViewModel> SortOptions { get; } = new SmartObservableCollection<SortOptionCellViewModel>();

    public RelayCommand<SortOptionCellViewModel> ApplySortCommand { get; }

    /// <summary>
    /// While the state is Error, this chooses between the CAS and default error texts. It also
    /// decides whether the error button opens email or reloads.
    /// </summary>
    public bool ShouldDisplayCasErrorView
    {
        get { return _hasCasError; }
        private set { Set(ref _hasCasError, value); }
    }

    public string HeaderText
    {
        get { return _headerText; }
        private set { Set(ref _headerText, value); }
    }

    public string SortButtonTitle => AppResources.SortButtonTitle;

    public RelayCommand ErrorButtonTappedCommand { get; }
    public RelayCommand SortButtonCommand { get; }
    public RelayCommand RetryLoadingPageCommand { get; }
    
    /// <summary>
    /// Fields are set in the constructor or by the fetch methods below; the public properties above
    /// read them.
    /// </summary>
    private Input _input;

    private string? _headerText;

    private bool _isSortListCreated;
    private bool _hasCasError;

    /// <summary>
    /// _cancellationTokenSource belongs to the latest first-page request.
    /// _paginationRequestCancellationToken belongs to the latest next-page request and is cancelled
    /// whenever a first-page fetch starts.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;
    private CancellationTokenSource? _paginationRequestCancellationToken;

    /// <summary>
    /// These flags keep FetchNextPageAsync from running during a first-page fetch or alongside
    /// another next-page fetch.
    /// </summary>
    private bool _isFirstPageRequestInProgress;
    private bool _isNextPageRequestInProgress;

    private bool _hasPaginationError;
    
    private IGuidContainer? _sessionIdContainer;
    private DeliveryVehicles? _deliveries;
    
    /// <summary>
    /// The page number logged by the next pagination call. It is reset to 1 after each first page,
    /// which itself is logged as 0.
    /// </summary>
    private long _pageIndex = 1;
    
    /// <summary>
    /// Setting the state also re-evaluates the sort button, which is enabled only in Content.
    /// </summary>
    private ViewState.State CurrentViewState
    {
        get { return ViewState.CurrentState; }
        set
        {
            ViewState.CurrentState = value;
            SortButtonCommand.RaiseCanExecuteChanged();
        }
    }

    private bool CanApplySortOption => ViewState.CurrentState == ViewState.State.Content;

    /// <summary>
    /// Comma-separated status names sent as the service filter. Example: Requested sends three
    /// statuses, Cancelled sends one. "All" is reached only for values outside the four enum
    /// members.
    /// </summary>
    private string FilterForCategory
    {
        get
        {
            return _input.DeliveryCategory switch
            {
                DeliveryCategory.Requested => $"{VehicleDeliveryStatus.GeneratingInvoice},{VehicleDeliveryStatus.AwaitingPayment},{VehicleDeliveryStatus.AwaitingScheduling}",
                DeliveryCategory.Scheduled => $"{VehicleDeliveryStatus.DeliveryConfirmed},{VehicleDeliveryStatus.OutForDelivery},{VehicleDeliveryStatus.Delayed}",
                DeliveryCategory.Cancelled => $"{VehicleDeliveryStatus.Cancelled}",
                DeliveryCategory.Delivered => $"{VehicleDeliveryStatus.Delivered}",
                _ => "All",
            };
        }
    }

    /// <summary>
    /// Logs the category's screen state; "All" is logged only for a value outside the enum.
    /// </summary>
    public void ViewWillAppear()
    {
        string screenState = _input.DeliveryCategory switch
        {
            DeliveryCategory.Requested => RequestedScreenState,
            DeliveryCategory.Scheduled => ScheduledScreenState,
            DeliveryCategory.Cancelled => CancelledScreenState,
            DeliveryCategory.Delivered => DeliveredScreenState,
            _ => "All"
        };
        LogScreenState(screenState);
    }

    /// <summary>
    /// Fetches with no sort direction or key.
    /// </summary>
    public async void ViewDidLoad()
    {
        await FetchDeliveriesAsync();
    }

    /// <summary>
    /// Refreshes the session GUID and reloads with whichever sort option is checked. If none is
    /// checked, the null is handled by FetchDeliveriesWithSortOptionApplied as an unsorted reload.
    /// </summary>
    public void OnPaymentFinished()
    {
        _sessionIdContainer?.UpdateGuid();
        
        var sortOptionViewModel = SortOptions.FirstOrDefault(sortOption => sortOption.IsChecked);

        FetchDeliveriesWithSortOptionApplied(sortOptionViewModel);
    }

    /// <summary>
    /// Delivered vehicles lead to purchases. Any other status opens payment with the invoice's
    /// open-banking link. Each path logs its action first.
    /// </summary>
    public void OnDeliveryCellActionButtonTapped(DeliveryVehicleCellViewModel deliveryVehicleCellViewModel)
    {
        if (deliveryVehicleCellViewModel.NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.Delivered)
        {
            LogDeliveryCellButtonTappedAction(ViewPurchasesActionName, deliveryVehicleCellViewModel.NewDeliveryVehicle.Vrm, deliveryVehicleCellViewModel.NewDeliveryVehicle.VehicleType);
            NavigationService?.NavigateToPurchases();
        }
        else
        {
            LogDeliveryCellButtonTappedAction(InvoicePayByCardActionName, deliveryVehicleCellViewModel.NewDeliveryVehicle.Vrm, deliveryVehicleCellViewModel.NewDeliveryVehicle.VehicleType);

            var paymentInput = new PaymentViewModel.PaymentInput
            {
                OpenBankingPaymentUrl = deliveryVehicleCellViewModel.NewDeliveryVehicle.Invoice.OpenBankingPaymentLink,
                PaymentOpenedLocation = PaymentViewModel.PaymentOpenedLocation.Deliveries
            };
            NavigationService?.NavigateToPayment(paymentInput);
        }
    }

    /// <summary>
    /// Order matters: switch to Loading, cancel pending page requests, replace the first-page
    /// token, clear the cells and set the in-progress flag before the await. After the response,
    /// the page index, analytics, header, cells, sort options and final state are updated in turn.
    /// </summary>
    public virtual async Task FetchDeliveriesAsync(string? sortDirection = null, string? sort = null)
    {
        try
        {
            CurrentViewState = ViewState.State.Loading;
            
            // Signals a pending next-page request to cancel, so it ends in that method's
            // OperationCanceledException branch and appends nothing.
            _paginationRequestCancellationToken?.Cancel();
            
            // A cancelled earlier first-page request lands in the OperationCanceledException
            // branch below, which leaves the view state untouched.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            
            DeliveryCells.Clear();

            // FetchNextPageAsync returns at its guard until the finally block clears this.
            _isFirstPageRequestInProgress = true;

            // _sessionIdContainer was set from the constructor's guidContainer argument, hence the
            // null-forgiving operator.
            _deliveries = await _deliveriesService.FetchDeliveryStatusesAsync(_sessionIdContainer!.CurrentGuid, FilterForCategory, sortDirection, sort, cancellationToken: _cancellationTokenSource.Token);

            // The overdue check feeds only the analytics action.
            var presentOverdueDelivery = _deliveries.Vehicles.Where(vehicle => vehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.Overdue).Any();
            
            // Reset before logging, so the first next-page call logs index 1 and then increments
            // it.
            _pageIndex = 1;
            
            LogApiCallCompleteAction(0, presentOverdueDelivery, true, _deliveries.TotalResultCount);

            HeaderText = PickHeaderText(_deliveries.TotalResultCount);

            var deliveryViewModels = _deliveries.Vehicles.Select(deliveryVehicle => new DeliveryVehicleCellViewModel(deliveryVehicle, this)).ToList();
            // Reset replaces the whole list rather than appending.
            DeliveryCells.Reset(deliveryViewModels);

            // HasLoadedAllDeliveries is computed from _deliveries, so its change must be raised by
            // hand.
            RaisePropertyChanged(nameof(HasLoadedAllDeliveries));
            
            // The list of sort options only needs to be generated once.
            if (_isSortListCreated == false)
            {
                var sortOptions = GetSortOptions(_deliveries.SortOptions);
                SortOptions.Reset(sortOptions);
                _isSortListCreated = true;
            }

            // An empty first page shows no-content. A non-empty page shows content, which also
            // enables the sort button.
            CurrentViewState = _deliveries.Vehicles.Any() ? ViewState.State.Content : ViewState.State.NoContent;
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // no need to handle this case
        }
        catch (ApiException)
        {
            // A general API failure shows the default error texts; the error button then reloads
            // the first page.
            LogError("Deliveries list request");
            ShouldDisplayCasErrorView = false;
            CurrentViewState = ViewState.State.Error;
        }
        catch (RalteMexService.CasAccountException)
        {
            // A CAS account failure shows the CAS texts; the error button then opens email.
            LogError("Cas account number");
            ShouldDisplayCasErrorView = true;
            CurrentViewState = ViewState.State.Error;
        }
        catch (OperationCanceledException)
        {
            // if the cancellation token is cancelled, do not do anything
        }
        finally
        {
            // Cleared on every exit path, including cancellation, so pagination is not blocked for
            // good.
            _isFirstPageRequestInProgress = false;
        }
    }

    public async void OnListScrolledToBottom()
    {
        await FetchNextPageAsync();
    }

    /// <summary>
    /// Returns silently while a first page is loading, another page is loading, or the last page
    /// has been reached. Each call creates its own token source and passes the previous response to
    /// the service.
    /// </summary>
    public virtual async Task FetchNextPageAsync()
    {
        if (_isFirstPageRequestInProgress || _isNextPageRequestInProgress || HasLoadedAllDeliveries)
            return;
        
        _isNextPageRequestInProgress = true;
        // Hides the footer error before a retry attempt.
        HasPaginationError = false;
        
        try
        {
            _paginationRequestCancellationToken = new();

            _deliveries = await _deliveriesService.FetchDeliveryStatusesNextPageAsync(_deliveries!, _paginationRequestCancellationToken.Token);
            
            var presentOverdueDelivery = _deliveries.Vehicles.Where(vehicle => vehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.Overdue).Any();
            
            // Logs the current index, then advances it. Example: after a first page, the second
            // page logs 1 and the third logs 2.
            LogApiCallCompleteAction(_pageIndex, presentOverdueDelivery);
            _pageIndex++;

            var deliveryViewModels = _deliveries!.Vehicles.Select(deliveryVehicle => new DeliveryVehicleCellViewModel(deliveryVehicle, this)).ToList();
            // Appends to the existing cells instead of replacing them.
            DeliveryCells.AddRangeWithResetEvent(deliveryViewModels);
            
            // After the last page this becomes true, and later calls stop at the guard.
            RaisePropertyChanged(nameof(HasLoadedAllDeliveries));
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // no need to handle this case
        }
        catch (OperationCanceledException)
        {
            // do not do anything - we cannot pass the cancellation token to `RelayCommand<>`
        }
        catch (ApiException)
        {
            LogError("Deliveries list pagination request");
            // The cells already loaded stay on screen; the footer shows the error, and
            // RetryLoadingPageCommand can run this method again.
            HasPaginationError = true;
        }
        finally
        {
            _isNextPageRequestInProgress = false;
        }
    }

    /// <summary>
    /// Maps the server's sort options to cells. The requested-date and vehicle-description keys
    /// each become two cells, one descending and one ascending. Any other key becomes one cell with
    /// Unknown direction. A cell is checked when Selected equals the key for ascending, or "-" plus
    /// the key for descending. Example: Selected "-" + requested-date key checks the newest-first
    /// cell.
    /// </summary>
    private SmartObservableCollection<SortOptionCellViewModel> GetSortOptions(SortOptions sortOptions)
    {
        var cellViewModels = new SmartObservableCollection<SortOptionCellViewModel>();
        
        foreach (var sortOption in sortOptions.Options)
        {
            if (sortOption.Key == AppResources.RequestedDateSortKey)
            {
                cellViewModels.Add(new SortOptionCellViewModel(
                    new SortOption
                    {
                        Key = sortOption.Key,
                        Label = AppResources.RequestedDateNewestSortOptionText
                    },
                    isChecked: ("-" + sortOption.Key) == sortOptions.Selected,
                    sortDirection: SortOptionCellViewModel.SortDirection.Descending)
                );
            
                cellViewModels.Add(new SortOptionCellViewModel(
                    new SortOption
                    {
                        Key = sortOption.Key,
                        Label = AppResources.RequestedDateOldestSortOptionText
                    },
                    isChecked: sortOption.Key == sortOptions.Selected,
                    sortDirection: SortOptionCellViewModel.SortDirection.Ascending)
                );
            }
            else if (sortOption.Key == AppResources.VehicleDescriptionSortKey)
            {
                cellViewModels.Add(new SortOptionCellViewModel(
                    new SortOption
                    {
                        Key = sortOption.Key,
                        Label = AppResources.MakeModelAZSortOptionText
                    },
                    isChecked: sortOption.Key == sortOptions.Selected,
                    sortDirection: SortOptionCellViewModel.SortDirection.Ascending)
                );

                cellViewModels.Add(new SortOptionCellViewModel(
                    new SortOption
                    {
                        Key = sortOption.Key,
                        Label = AppResources.MakeModelZASortOptionText
                    },
                    isChecked: ("-" + sortOption.Key) == sortOptions.Selected,
                    sortDirection: SortOptionCellViewModel.SortDirection.Descending)
                );
            }
            else
            {
                cellViewModels.Add(new SortOptionCellViewModel(
                    sortOption,
                    isChecked: sortOption.Key == sortOptions.Selected,
                    sortDirection: SortOptionCellViewModel.SortDirection.Unknown)
                );
            }
        }

        return cellViewModels;
    }

    /// <summary>
    /// CAS errors open email. Otherwise the first page is reloaded, keeping the checked sort if one
    /// exists. With options present but none checked, FirstOrDefault yields null and the reload is
    /// unsorted.
    /// </summary>
    private async void OnErrorButtonTapped()
    {
        if (ShouldDisplayCasErrorView)
        {
            NavigationService?.NavigateToEmail();
        }
        else
        {
            if (SortOptions.Count > 0)
            {
                var sortOptionViewModel = SortOptions.FirstOrDefault(sortOption => sortOption.IsChecked);

                FetchDeliveriesWithSortOptionApplied(sortOptionViewModel);
            }
            else
            {
                await FetchDeliveriesAsync();
            }
        }
    }
    
    /// <summary>
    /// Opens the sort options screen; reachable only while the command can execute in the Content
    /// state.
    /// </summary>
    private void SortButtonPressed()
    {
        NavigationService?.NavigateToSortOptions();
    }

    /// <summary>
    /// Logs the chosen option's name before reloading with it.
    /// </summary>
    private void ApplySort(SortOptionCellViewModel viewModel)
    {
        LogSortAppliedAction(viewModel.Name);
        
        FetchDeliveriesWithSortOptionApplied(viewModel);
    }

    /// <summary>
    /// A null option reloads without sorting, as OnPaymentFinished and the error button may pass.
    /// </summary>
    private async void FetchDeliveriesWithSortOptionApplied(SortOptionCellViewModel viewModel)
    {
        if (viewModel is null)
        {
            await FetchDeliveriesAsync();
        }
        else
        {
            // Options are matched by label, not key, because the two cells built from one key
            // share that key.
            SortOptions.ToList().ForEach(sortOption => sortOption.IsChecked = sortOption.SortOption.Label == viewModel.SortOption.Label);

            // Ascending sends "asc", Descending sends "desc", and Unknown sends the key with no
            // direction.
            if (viewModel.SortDirectionValue == SortOptionCellViewModel.SortDirection.Ascending)
            {
                await FetchDeliveriesAsync("asc", viewModel.Key);
            }
            else if (viewModel.SortDirectionValue == SortOptionCellViewModel.SortDirection.Descending)
            {
                await FetchDeliveriesAsync("desc", viewModel.Key);
            }
            else
            {
                await FetchDeliveriesAsync(null, viewModel.Key);
            }
        }
    }

    /// <summary>
    /// Falls back to an empty title only for values outside the four categories.
    /// </summary>
    private string PickPageTitle() => _input.DeliveryCategory switch
    {
        DeliveryCategory.Requested => AppResources.DeliveriesRequestedTitle,
        DeliveryCategory.Scheduled => AppResources.DeliveriesScheduledTitle,
        DeliveryCategory.Delivered => AppResources.DeliveriesDeliveredTitle,
        DeliveryCategory.Cancelled => AppResources.DeliveriesCancelledTitle,
        _ => string.Empty
    };

    /// <summary>
    /// No-content text varies by category; the empty fallback covers only values outside the enum.
    /// </summary>
    private string PickNoContentText() => _input.DeliveryCategory switch
    {
        DeliveryCategory.Requested => AppResources.RequestedDeliveriesNoContentText,
        DeliveryCategory.Scheduled => AppResources.ScheduledDeliveriesNoContentText,
        DeliveryCategory.Delivered => AppResources.DeliveredDeliveriesNoContentText,
        DeliveryCategory.Cancelled => AppResources.CancelledDeliveriesNoContentText,
        _ => string.Empty
    };

    /// <summary>
    /// A count of 1 uses the singular text alone. Any other count, including 0, prefixes the
    /// number. Example: 3 gives "3 " plus the plural text, formatted into the category's header
    /// template.
    /// </summary>
    private string PickHeaderText(long vehicleCount)
    {
        var plural = vehicleCount == 1 ? AppResources.VehiclesSingularText : $"{vehicleCount} {AppResources.VehiclesPluralText}";

        return _input.DeliveryCategory switch
        {
            DeliveryCategory.Requested => string.Format(AppResources.RequestedDeliveriesHeaderText, plural),
            DeliveryCategory.Scheduled => string.Format(AppResources.ScheduledDeliveriesHeaderText, plural),
            DeliveryCategory.Delivered => string.Format(AppResources.DeliveredDeliveriesHeaderText, plural),
            DeliveryCategory.Cancelled => string.Format(AppResources.CancelledDeliveriesHeaderText, plural),
            _ => string.Empty
        };
    }
}
