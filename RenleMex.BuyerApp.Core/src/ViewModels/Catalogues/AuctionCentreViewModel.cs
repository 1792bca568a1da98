/*
 * Runs the sales catalogue screen, which has a today list and a tomorrow list loaded from the
 * sales service, a snackbar state, and a catalogue websocket that keeps today's sales current.
 * ViewWillAppear logs the screen, attaches handlers to the socket events and starts a fetch. A
 * successful fetch rebuilds both lists and keeps each sale's vendor-list expansion, then opens the
 * socket if today has any sales. Socket events pass through the dispatcher and update today's
 * cells, matched by published sale code. ViewWillDisappear cancels the current fetch, removes the
 * handlers and closes the socket. Each cell calls back into this view model as its listener to
 * navigate or enter a sale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{
    public class AuctionCentreViewModel : ViewModelBase, AuctionCentreSaleCellViewModel.IAuctionCentreSaleCellViewModelListener
    {
        /// <summary>
        /// Records only the screen name, with no parameters, each time ViewWillAppear runs.
        /// </summary>
        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenName, null);
        }

        /// <summary>
        /// Runs only when the SalesListType setter really changes the value, so it records the
        /// newly chosen tab, e.g. switching to tomorrow sends toggle_parameter=Tomorrow.
        /// </summary>
        private void LogToggleChanged()
        {
            var parameter = new Dictionary<string, string>
            {
                { ToggleParameter, SalesListType.ToString() }
            };
            _analyticsLogger.LogAction(ToggleActionName, parameter);
        }

        /// <summary>
        /// Records the cell's display name under the current_saleNo key before OnEnterSale opens
        /// the live sale.
        /// </summary>
        private void LogEnterSale(AuctionCentreSaleCellViewModel value)
        {
            var parameter = new Dictionary<string, string>
            {
                { SaleName, value.SaleName },
            };
            _analyticsLogger.LogAction(EnterSaleActionName, parameter);
        }

        /// <summary>
        /// Parameters handed to the search results screen when a whole sale is opened: the sale's
        /// name and its published code.
        /// </summary>
        private Dictionary<string, string> GenerateAnalyticsInformationForVehicleResults(AuctionCentreSaleCellViewModel value)
        {
            return new Dictionary<string, string>
            {
                { CurrentSaleName, value.SaleName },
                { PublishedSaleCode, value.Sale.PublishedSaleCode }
            };
        }

        /// <summary>
        /// The same parameters as for a whole sale, plus the vendor's code under localSaleCode,
        /// used when the user opens a single vendor's vehicles.
        /// </summary>
        private Dictionary<string, string> GenerateAnalyticsInformationForVehicleResultsFromSelectedVendor(AuctionCentreSaleCellViewModel parentValue, VendorViewModel childValue)
        {
            return new Dictionary<string, string>
            {
                { CurrentSaleName, parentValue.SaleName },
                { PublishedSaleCode, parentValue.Sale.PublishedSaleCode },
                { LocalSaleCode, childValue.Vendor.Code }
            };
        }

        private const string ScreenName = "sale_catalogue:all";
        private const string ToggleActionName = "toggle";
        private const string ToggleParameter = "toggle_parameter";
        private const string EnterSaleActionName = "enter_sale";
        private const string SaleName = "current_saleNo";
        /// <summary>
        /// Screen name passed to the search results screen by both OnNavigateToVehicleResults
        /// overloads.
        /// </summary>
        private const string SaleCatalogueSaleVehicleListScreen = "Sale_catalogue:sale:vehiclelist";
        private const string CurrentSaleName = "saleNo";
        private const string PublishedSaleCode = "publishedSaleCode";
        private const string LocalSaleCode = "localSaleCode";

        private readonly ISalessService _salesService;
        private SalesListType _salesListType;
        private IAnalyticsLogger _analyticsLogger;
        private IAuctionCentreCataloguesSocket _auctionCentreCatalogueSocket;
        private IDispatcher _dispatcher;
        private SnackbarViewState _snackBarViewState;
        /// <summary>
        /// Each fetch that gets past the in-progress guard replaces this source, and
        /// ViewWillDisappear cancels whichever one is current.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Guard shared by every caller of FetchSalesAsync (appearing and the three retry
        /// commands), so only one fetch runs at a time; it is cleared in the fetch's finally block.
        /// </summary>
        private bool _fetchCataloguesInProgress;

        /// <summary>
        /// Dismissed hides the snackbar; Reconnecting shows while a retry or a socket reconnection
        /// is under way; Error shows after a failed refresh with content on screen or after the
        /// connection is lost.
        /// </summary>
        public enum SnackbarViewState
        {
            Dismissed,
            Reconnecting,
            Error
        }

        public class Input
        {
            public string Title { get; set; }
            public CatalogueListType CatalogueListType { get; set; }
            public string SalesUri { get; set; }
            public string BranchCode { get; set; }
        }

        /// <summary>
        /// Set by the view layer; while it is null, the navigation methods below do nothing because
        /// they use null-conditional calls.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToSearchResults(SearchResultsInput input);
            void NavigateToLiveSale(LiveSaleViewInput input);
        }

        /// <summary>
        /// Tab titles in order: today first, then tomorrow.
        /// </summary>
        public string[] Tabs { get; } = { AppResources.TodaySales, AppResources.TomorrowSales };

        public AuctionCentreViewModel(
            ISalessService cataloguesService,
            IAuctionCentreCataloguesSocketFactory cataloguesSocketFactory,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger,
            IDispatcher dispatcher)
        {
            _salesService = cataloguesService;
            _analyticsLogger = analyticsLogger;
            _salesListType = SalesListType.Today;
            _dispatcher = dispatcher;

            // The socket is created once per view model for the online sales branch; later it is
            // only opened by FetchSalesAsync and closed by ViewWillDisappear.
            _auctionCentreCatalogueSocket = cataloguesSocketFactory.CreateAuctionCentreCataloguesSocket(appConfiguration.CataloguesWebsocketUri, AppResources.OnlineSalesBranchCode);
            TodayAuctionCentreSaleList = new AuctionCentreSaleListViewModel();
            TomorrowAuctionCentreSaleList = new AuctionCentreSaleListViewModel();
            // Both list retry commands and the snackbar retry run the same fetch, which refreshes
            // both lists together.
            TodayAuctionCentreSaleList.RetryLoadingSalesCommand = new RelayCommand(async () => await FetchSalesAsync());
            TomorrowAuctionCentreSaleList.RetryLoadingSalesCommand = new RelayCommand(async () => await FetchSalesAsync());
            SnackBarRetryCommand = new RelayCommand(async () => await FetchSalesAsync());
        }

        public SalesListType SalesListType
        {
            get => _salesListType;
            set
            {
                // MvvmLight's Set raises PropertyChanged and returns true only when the new value
                // differs, so choosing the current tab again logs nothing.
                if (Set(ref _salesListType, value))
                {
                    LogToggleChanged();
                }
            }
        }

        public SnackbarViewState SnackBarViewState
        {
            get => _snackBarViewState;
            set => Set(ref _snackBarViewState, value);
        }

        public RelayCommand SnackBarRetryCommand { get; }
        public string SnackbarReconnectingMessage => AppResources.AuctionCentreSnackbarReconnectingMessage;
        public string SnackbarDisconnectedMessage => AppResources.AuctionCentreSnackbarDisconnectedMessage;
        public string SnackbarRetryMessage => AppResources.TryAgain;

        public INavigationService NavigationService { get; set; }
        public string Title => AppResources.SalesTitle;
        public AuctionCentreSaleListViewModel TodayAuctionCentreSaleList { get; set; }
        public AuctionCentreSaleListViewModel TomorrowAuctionCentreSaleList { get; set; }

        /// <summary>
        /// Decides between full-screen loading and error states, used when both lists are empty,
        /// and keeping the content while using the snackbar.
        /// </summary>
        private bool HasSales => TodayAuctionCentreSaleList.Sales.Any() || TomorrowAuctionCentreSaleList.Sales.Any();

        /// <summary>
        /// Handlers are attached before the fetch because the fetch may open the socket, and
        /// messages that arrive after that must already be handled.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogViewWillAppear();
            SubscribeToLiveUpdates();
            await FetchSalesAsync();
        }

        /// <summary>
        /// The cancel comes first, so an in-flight fetch ends through its swallowed
        /// OperationCanceledException. The handlers are then removed so no more updates reach the
        /// lists before the socket closes.
        /// </summary>
        public async void ViewWillDisappear()
        {
            _cancellationTokenSource?.Cancel();
            UnsubscribeFromLiveUpdates();
            await _auctionCentreCatalogueSocket.CloseAsync();
        }

        public virtual async Task FetchSalesAsync()
        {
            // A second call made while a fetch is running returns at once and does nothing, e.g.
            // tapping retry twice quickly.
            if (_fetchCataloguesInProgress)
            {
                return;
            }

            // The full-screen loading state is used only when both lists are empty; otherwise the
            // existing cells stay visible during the refresh.
            if (!HasSales)
            {
                TodayAuctionCentreSaleList.ViewState.CurrentState = ViewState.State.Loading;
                TomorrowAuctionCentreSaleList.ViewState.CurrentState = ViewState.State.Loading;
            }

            try
            {
                _fetchCataloguesInProgress = true;
                // A retry after a failure shows Reconnecting; any other state hides the snackbar.
                // For example, Error becomes Reconnecting, and Reconnecting becomes Dismissed.
                SnackBarViewState = SnackBarViewState == SnackbarViewState.Error ? SnackbarViewState.Reconnecting : SnackbarViewState.Dismissed;
                _cancellationTokenSource = new CancellationTokenSource();

                var sales = await _salesService.FetchSalesAsync(_cancellationTokenSource.Token);
                // Collects the codes of expanded cells from both lists before they are replaced. A
                // sale expanded before the refresh, e.g. code "A" in today's list, comes back
                // expanded in whichever list now contains "A".
                var expandedSaleCodes = TodayAuctionCentreSaleList.Sales.Union(TomorrowAuctionCentreSaleList.Sales).Where(viewModel => viewModel.ShouldDisplayVendorList).Select(viewModel => viewModel.Sale.PublishedSaleCode).ToList();
                // Only today's cells get the enter-sale button (true); tomorrow's get false.
                ResetSalesByKeepingVendorListState(TodayAuctionCentreSaleList, sales.SalesToday, expandedSaleCodes, true);
                ResetSalesByKeepingVendorListState(TomorrowAuctionCentreSaleList, sales.SalesTomorrow, expandedSaleCodes, false);

                TodayAuctionCentreSaleList.ViewState.CurrentState = sales.SalesToday.Sales.Any() ? ViewState.State.Content : ViewState.State.NoContent;
                TomorrowAuctionCentreSaleList.ViewState.CurrentState = sales.SalesTomorrow.Sales.Any() ? ViewState.State.Content : ViewState.State.NoContent;

                // The socket opens only when today has sales, because every live handler updates
                // today's list only.
                if (TodayAuctionCentreSaleList.Sales.Any())
                {
                    await _auctionCentreCatalogueSocket.OpenAsync();
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Ignored
            }
            catch (OperationCanceledException)
            {
                // Ignored
            }
            catch (ApiException)
            {
                // With nothing on screen, both lists switch to their error state with their own
                // retry commands. If content exists, it stays and the snackbar shows an error with
                // its retry command.
                if (!HasSales)
                {
                    TodayAuctionCentreSaleList.ViewState.CurrentState = ViewState.State.Error;
                    TomorrowAuctionCentreSaleList.ViewState.CurrentState = ViewState.State.Error;
                }
                else
                {
                    SnackBarViewState = SnackbarViewState.Error;
                }
            }
            finally
            {
                // Runs on success, cancellation or API failure, so later retries are never
                // blocked.
                _fetchCataloguesInProgress = false;
            }
        }

        /// <summary>
        /// Opens results for the whole sale using the cell's URL.
        /// </summary>
        public void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel value)
        {
            NavigationService?.NavigateToSearchResults(new SearchResultsInput(value.Url, false, SaleCatalogueSaleVehicleListScreen, GenerateAnalyticsInformationForVehicleResults(value)));
        }

        /// <summary>
        /// Opens results for a single vendor using that vendor's search URL, with the parent sale
        /// included in the analytics.
        /// </summary>
        public void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel parentValue, VendorViewModel childValue)
        {
            NavigationService?.NavigateToSearchResults(new SearchResultsInput(childValue.Url, false, SaleCatalogueSaleVehicleListScreen, GenerateAnalyticsInformationForVehicleResultsFromSelectedVendor(parentValue, childValue)));
        }

        public void OnEnterSale(AuctionCentreSaleCellViewModel value)
        {
            LogEnterSale(value);
            // Both sale code fields take the published sale code, and the location is left empty.
            var liveSaleInput = new LiveSaleViewInput
            {
                SaleCode = value.Sale.PublishedSaleCode,
                LolSaleCode = value.Sale.PublishedSaleCode,
                SaleName = value.Sale.PublishedSaleName,
                SaleLocation = string.Empty,
                HallName = value.Sale.HallName
            };
            NavigationService?.NavigateToLiveSale(liveSaleInput);
        }

        /// <summary>
        /// Appear and disappear need to alternate; if this ran twice without an unsubscribe in
        /// between, each handler would be attached twice and every message would be handled twice.
        /// </summary>
        private void SubscribeToLiveUpdates()
        {
            _auctionCentreCatalogueSocket.LotSequenceReceived += OnLotSequenceReceived;
            _auctionCentreCatalogueSocket.SaleStatusReceived += OnSaleStatusReceived;
            _auctionCentreCatalogueSocket.SaleUpdateReceived += OnSaleUpdateReceived;
            _auctionCentreCatalogueSocket.Reconnecting += OnReconnecting;
            // A successful connection or reconnection hides the snackbar.
            _auctionCentreCatalogueSocket.Connected += OnReconnected;
            _auctionCentreCatalogueSocket.ConnectionLost += OnConnectionLost;
        }

        private void UnsubscribeFromLiveUpdates()
        {
            _auctionCentreCatalogueSocket.LotSequenceReceived -= OnLotSequenceReceived;
            _auctionCentreCatalogueSocket.SaleStatusReceived -= OnSaleStatusReceived;
            _auctionCentreCatalogueSocket.SaleUpdateReceived -= OnSaleUpdateReceived;
            _auctionCentreCatalogueSocket.Reconnecting -= OnReconnecting;
            _auctionCentreCatalogueSocket.Connected -= OnReconnected;
            _auctionCentreCatalogueSocket.ConnectionLost -= OnConnectionLost;
        }

        /// <summary>
        /// Every socket event is passed through the dispatcher before it changes bound properties
        /// or lists.
        /// </summary>
        private void OnConnectionLost(object sender, EventArgs e)
        {
            _dispatcher.Dispatch(() => SnackBarViewState = SnackbarViewState.Error);
        }

        private void OnReconnecting(object sender, EventArgs e)
        {
            _dispatcher.Dispatch(() => SnackBarViewState = SnackbarViewState.Reconnecting);
        }

        private void OnReconnected(object sender, EventArgs e)
        {
            _dispatcher.Dispatch(() => SnackBarViewState = SnackbarViewState.Dismissed);
        }

        private void OnLotSequenceReceived(object sender, LotSequenceEventArgs e)
        {
            _dispatcher.Dispatch(() => HandleLotSequenceReceived(e.LotSequenceMessage));
        }

        private void OnSaleStatusReceived(object sender, CatalogueSaleStatusEventArgs e)
        {
            _dispatcher.Dispatch(() => HandleSaleStatusReceived(e.SaleStatusMessage));
        }
        
        private void OnSaleUpdateReceived(object sender, SaleUpdateEventArgs e)
        {
            _dispatcher.Dispatch(() => HandleSaleUpdateReceived(e.SaleUpdateMessage));
        }

        /// <summary>
        /// Searches only today's list, by published sale code, and ignores unknown codes. The lot
        /// count is the sequence length and the current lot is its first entry, e.g. a sequence of
        /// three lots sets LotsCount to 3 and CurrentLot to the first one; an empty sequence gives
        /// 0 and the element type's default.
        /// </summary>
        private void HandleLotSequenceReceived(Api.Data.BuyerApi.AuctionCentreWebsocketMessages.LotSequenceMessage lotSequenceMessage)
        {
            var auctionCentreSaleCellViewModel = TodayAuctionCentreSaleList.Sales.FirstOrDefault(it => it.Sale.PublishedSaleCode == lotSequenceMessage.Code);
            if (auctionCentreSaleCellViewModel != null)
            {
                auctionCentreSaleCellViewModel.LotsCount = lotSequenceMessage.Sequence.Count;
                auctionCentreSaleCellViewModel.CurrentLot = lotSequenceMessage.Sequence.FirstOrDefault();
            }
        }

        private void HandleSaleStatusReceived(Api.Data.BuyerApi.AuctionCentreWebsocketMessages.SaleStatusMessage saleStatusMessage)
        {
            var auctionCentreSaleCellViewModel = TodayAuctionCentreSaleList.Sales.FirstOrDefault(it => it.Sale.PublishedSaleCode == saleStatusMessage.Code);
            if (auctionCentreSaleCellViewModel != null)
            {
                auctionCentreSaleCellViewModel.SaleStatus = saleStatusMessage.Status;
                auctionCentreSaleCellViewModel.CurrentLot = saleStatusMessage.CurrentLot;
                // Whether to remove the cell depends on the cell's Sale.SaleCatalogueSaleStatus
                // being Ended after the update.
                if (auctionCentreSaleCellViewModel.Sale.SaleCatalogueSaleStatus == SaleCatalogueSaleStatus.Ended)
                {
                    TodayAuctionCentreSaleList.Sales.Remove(auctionCentreSaleCellViewModel);
                }

                // Checked after every status message for a known sale, so today's list falls back
                // to NoContent once its last sale is gone.
                if (!TodayAuctionCentreSaleList.Sales.Any())
                {
                    TodayAuctionCentreSaleList.ViewState.CurrentState = ViewState.State.NoContent;
                }
            }
        }
        
        /// <summary>
        /// Updates the hall, start time and lot count of a matching sale in today's list;
        /// tomorrow's cells are never updated live.
        /// </summary>
        private void HandleSaleUpdateReceived(Api.Data.BuyerApi.AuctionCentreWebsocketMessages.SaleUpdateMessage saleUpdateMessage)
        {
            var auctionCentreSaleCellViewModel = TodayAuctionCentreSaleList.Sales.FirstOrDefault(it => it.Sale.PublishedSaleCode == saleUpdateMessage.Code);
            if (auctionCentreSaleCellViewModel != null)
            {
                auctionCentreSaleCellViewModel.HallName = saleUpdateMessage.HallName;
                auctionCentreSaleCellViewModel.StartTime = saleUpdateMessage.SaleDate;
                auctionCentreSaleCellViewModel.LotsCount = saleUpdateMessage.LotsAvailable;
            }
        }
        
        /// <summary>
        /// Builds a new cell for each fetched sale, with this view model as listener and expansion
        /// restored from the collected codes, then swaps the list contents in one Reset call.
        /// </summary>
        private void ResetSalesByKeepingVendorListState(AuctionCentreSaleListViewModel auctionCentreSaleList, SalesInformation sales, List<string> expandedSaleCodes, bool shouldDisplayEnterSaleButton)
        {
            var salesInformation = sales.Sales.Select(saleItem =>
                new AuctionCentreSaleCellViewModel(saleItem, this, _analyticsLogger, shouldDisplayEnterSaleButton){ShouldDisplayVendorList = expandedSaleCodes.Contains(saleItem.PublishedSaleCode)})
                .ToList();
            auctionCentreSaleList.Sales.Reset(salesInformation);
        }
    }
}
