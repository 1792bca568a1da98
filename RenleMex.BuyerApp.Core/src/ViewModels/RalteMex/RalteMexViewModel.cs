/*
 * Drives the buyer home screen: a set of dashboard tiles and settings entries, each wrapping a
 * navigation callback, plus sign-out and the user's name and company. Each appearance or tab
 * refocus calls FetchRalteMexValues. That call blanks the tiles into a loading state, fetches the
 * API summary, stores the card colour and the unpaid sundry total, then fills in the counts or
 * falls back to an error state. ViewWillDisappear cancels the pending fetch through the shared
 * cancellation source. Navigation goes through an INavigationService assigned after construction;
 * while it is null, every navigation call is skipped.
 */
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Device;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class RalteMexViewModel : ViewModelBase
    {
        /// <summary>
        /// Each tile or settings callback in this class ends in a call to exactly one of these
        /// methods.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToSplashScreen();
            void NavigateToTrackedVehicles();
            void NavigateToPurchases();
            void NavigateToClaims();
            void NavigateToSundry(SundryInvoicesViewModel.Input input);
            void NavigateToAppTutorial();
            void NavigateToNotifications();
            void NavigateToAccountManagement();
            void NavigateToHelpAndSupport(string url);
            void NavigateToCollections();
            void NavigateToDeliveriesHome();
            void NavigateToBidOptions();
            void NavigateToFeedback(string url);
        }

        public INavigationService NavigationService { get; set; }
        /// <summary>
        /// Both properties fall back to an empty string when no user is loaded. They are
        /// re-announced after a weak reauthentication through NotifyUserNameAndCompanyChanged.
        /// </summary>
        public string UserName => _userService.User?.UserName ?? string.Empty;
        public string CompanyName => _userService.User?.CompanyName ?? string.Empty;

        public string SignOutButtonTitle => AppResources.SignOutButtonTitle;

        public string CollectionsTitle => AppResources.Collections;

        public string HelpAndSupportTargetValue => _targetService.HelpAndSupportIconType;

        public string HelpAndSupportLink => _appConfiguration.HelpSupportLink;

        public string AppVersion { get; }

        public IDialogService DialogService { get; }

        public RelayCommand SignOutCommand { get; }

        public RelayCommand<RalteMexDashboardTileViewModel> DashboardTileTappedCommand { get; }
        public RelayCommand CollectionsCommand { get; }
        public SmartObservableCollection<RalteMexDashboardTileViewModel> DashboardTiles { get; }

        public SmartObservableCollection<RalteMexSettingsEntryViewModel> SettingsEntries { get; }

        public RelayCommand TabRefocusCommand { get; }

        private const string ScreenState = "RalteMex";
        private const string LogOutActionName = "Logout";
        private const string AppTutorialActionName = "AppTutorial";
        private const string FeedbackActionName = "Feedback";
        private const string AppHelpSupportAction = "AppHelpSupport";
        private const string FeedbackSubmittedActionName = "Feedback_Submitted";
        private const string FeedbackCancelledActionName = "Feedback_Cancelled";
        /// <summary>
        /// Sent unchanged as the CID query value on the help and support link.
        /// </summary>
        private const string SupportLinkCampaignIdValue = "bap||buyerapp|help-support|||";
        private const string CardColourActionKey = "CardColour";
        /// <summary>
        /// A fixed form address passed to the feedback screen; unlike the help link, it gets no
        /// campaign query.
        /// </summary>
        private const string FeedbackFormLink = "https://www.surveymonkey.co.uk/r/CPG2TZZ";

        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IRalteMexService _ralteMexService;
        private readonly IUserService _userService;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Replaced on every fetch, so ViewWillDisappear cancels only the most recent request.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Cached from the last successful summary so the sundry tile can pass it on without a new
        /// request. It stays 0 until then, and is set to 0 when the API returns no amount.
        /// </summary>
        private long _sundryTotalDueAmount;

        private void LogViewWillAppear() => _analyticsLogger.LogState(ScreenState, null);
        private void LogAppTutorialNavigation() => _analyticsLogger.LogAction(AppTutorialActionName, null, false);
        private void LogFeedbackNavigation() => _analyticsLogger.LogAction(FeedbackActionName, null, false);
        private void LogAppHelpSupportNavigation() => _analyticsLogger.LogAction(AppHelpSupportAction, null, true);
        private void LogLogOutAction() => _analyticsLogger.LogAction(LogOutActionName, null, false);
        private void LogFeedbackSubmitted() => _analyticsLogger.LogAction(FeedbackSubmittedActionName, null, false);
        private void LogFeedbackCancelled() => _analyticsLogger.LogAction(FeedbackCancelledActionName, null, false);

        public RalteMexViewModel(IUserService userService,
            ICurrentAppVersion appVersion,
            IDialogService dialogService,
            IRalteMexService ralteMexService,
            ITargetService targetService,
            ISessionReauthenticationService sessionReauthenticationService,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger,
            IDeviceInfoService deviceInfoService)
        {
            _userService = userService;
            _targetService = targetService;
            DialogService = dialogService;
            SignOutCommand = new RelayCommand(SignOutClickedAsync);
            _ralteMexService = ralteMexService;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            // Reauthentication can change the user, so the name and company bindings are refreshed
            // when this event fires.
            sessionReauthenticationService.WeakReauthenticated += NotifyUserNameAndCompanyChanged;

            // The tiles and settings entries are built once here, and later state changes edit
            // these same instances rather than creating new ones.
            DashboardTiles = new SmartObservableCollection<RalteMexDashboardTileViewModel>
            {
                RalteMexDashboardTileViewModel.Tracked(NavigateToTrackedVehicles),
                RalteMexDashboardTileViewModel.Purchases(NavigateToPurchases),
                RalteMexDashboardTileViewModel.Collections(NavigateToCollections),
                RalteMexDashboardTileViewModel.Deliveries(NavigateToDeliveries),
                RalteMexDashboardTileViewModel.Bids(NavigateToBids),
                RalteMexDashboardTileViewModel.Claims(NavigateToClaims),
                RalteMexDashboardTileViewModel.Sundry(NavigateToSundry)
            };

            SettingsEntries = new SmartObservableCollection<RalteMexSettingsEntryViewModel>()
            {
                RalteMexSettingsEntryViewModel.Notifications(NavigateToNotifications),
                RalteMexSettingsEntryViewModel.HelpAndSupport(NavigateToHelpAndSupport),
                RalteMexSettingsEntryViewModel.AppTutorial(NavigateToAppTutorial),
                RalteMexSettingsEntryViewModel.Feedback(NavigateToFeedback)
            };

            // Account management is appended after the four shared entries, so on iOS it is the
            // last settings entry and on other platforms it is absent.
            if(deviceInfoService.Platform == Platform.Ios)
                SettingsEntries.Add(RalteMexSettingsEntryViewModel.AccountManagement(NavigateToAccountManagement));
                
            DashboardTileTappedCommand = new RelayCommand<RalteMexDashboardTileViewModel>(OnDashboardTileTappedCommand);

            // Computed once, so the version text never changes for this instance.
            AppVersion = string.Format(AppResources.VersionFormat, appVersion.Version, appVersion.VersionCode);

            TabRefocusCommand = new RelayCommand(HandleTabRefocus);

            // Reuses the Collections tile's callback, so both routes reach the same screen.
            CollectionsCommand = new RelayCommand(NavigateToCollections);
        }


        public void OnFeedbackSubmitted()
        {
            LogFeedbackSubmitted();
        }

        public void OnFeedbackCancelled()
        {
            LogFeedbackCancelled();
        }

        /// <summary>
        /// OperationCanceledException and RequestCanceledDueToNoReauthException are swallowed
        /// silently, which leaves the tiles in their loading state. ApiException switches the tiles
        /// to the error state, and any other exception propagates to the caller.
        /// </summary>
        public virtual async Task FetchRalteMexValues()
        {
            // A fresh source per call lets ViewWillDisappear cancel this request.
            _cancellationTokenSource = new CancellationTokenSource();
            try
            {
                // Runs before the await so the tiles show loading while the request is pending.
                ConfigureTilesWithLoadingState();

                var values = await _userService.GetApiSummary(null, _cancellationTokenSource.Token);

                var cardColour = values.Customer?.CardColour ?? string.Empty;
                // A missing customer or colour is stored as an empty string rather than skipped,
                // so any earlier colour is overwritten.
                _userService.UpdateCardColour(cardColour);

                // Example: a null total becomes 0, so the sundry screen later receives a
                // TotalDueAmount of 0.
                _sundryTotalDueAmount = values.TotalUnpaidSundryInvoicesAmount ?? 0;

                ConfigureTilesWithDashboardCounts(values);
            }
            catch (OperationCanceledException)
            {
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiException)
            {
                ConfigureTilesWithErrorState();
            }
        }

        /// <summary>
        /// This is async void because it is a view lifecycle hook. The state is logged before the
        /// fetch, so it is recorded even if the fetch is cancelled or fails.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogViewWillAppear();
            await FetchRalteMexValues();
        }

        public void ViewWillDisappear()
        {
            // Null-conditional because the view can disappear before any fetch has created a
            // source.
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Refetches without logging the screen state, unlike ViewWillAppear.
        /// </summary>
        private async void HandleTabRefocus()
        {
            await FetchRalteMexValues();
        }

        /// <summary>
        /// Looks up the tile instances from a copied list, edits them in place, then hands the list
        /// back through Reset. First throws if any of the five counted tile types is absent from
        /// DashboardTiles.
        /// </summary>
        private void ConfigureTilesWithDashboardCounts(Api.Data.BuyerApi.ApiSummary dashboardSummary)
        {
            var viewModels = DashboardTiles.ToList();

            var trackedViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Tracked);
            var purchasesViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Purchases);
            var collectionViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Collections);
            var deliveriesViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Deliveries);
            var claimsViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Claims);
            // Only the info text is set for the sundry tile; its count stays as the loading state
            // left it.
            var sundryViewModel = viewModels.FirstOrDefault(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Sundry);

            trackedViewModel.TileCount = $"{dashboardSummary.TrackedVehiclesCount}";
            trackedViewModel.TileInfo = string.Format(AppResources.RalteMexTrackedInfo, dashboardSummary.TrackedVehiclesOnSaleToday);

            purchasesViewModel.TileCount = $"{dashboardSummary.MyPurchasesCount}";
            // Example: 1 invoice ready gives the singular text, while 3 gives the plural format
            // filled with 3; 0 also takes the plural form.
            purchasesViewModel.TileInfo = dashboardSummary.InvoicesReadyToPay == 1
                ? AppResources.RalteMexPurchasesInfoSingular
                : string.Format(AppResources.RalteMexPurchasesInfoPlural, dashboardSummary.InvoicesReadyToPay);

            collectionViewModel.TileCount = $"{dashboardSummary.CollectionsReadyToBookCount}";
            collectionViewModel.TileInfo = string.Format(AppResources.RalteMexCollectionsInfo, dashboardSummary.CollectionsBookedDueToCollectTodayCount);

            deliveriesViewModel.TileCount = $"{dashboardSummary.DeliveriesBookedCount}";
            deliveriesViewModel.TileInfo = string.Format(AppResources.RalteMexDeliveriesInfo, dashboardSummary.DeliveriesToBeDeliveredTodayCount);

            claimsViewModel.TileCount = $"{dashboardSummary.TotalActiveClaims}";
            claimsViewModel.TileInfo = string.Format(AppResources.RalteMexClaimsInfo, dashboardSummary.TotalActionRequiredClaims);

            sundryViewModel.TileInfo = string.Format(AppResources.RalteMexSundryInfo, dashboardSummary.InvoicesSundryReadyToPay);


            // Clears the loading and error flags on every tile, including tiles without extra
            // info.
            viewModels.ForEach(viewModel =>
            {
                viewModel.CountsLoading = false;
                viewModel.HasError = false;
            });

            DashboardTiles.Reset(viewModels);
        }

        /// <summary>
        /// Mirrors the count configuration, but blanks every count and info text before the request
        /// starts.
        /// </summary>
        private void ConfigureTilesWithLoadingState()
        {
            var viewModels = DashboardTiles.ToList();

            var trackedViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Tracked);
            var purchasesViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Purchases);
            var collectionViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Collections);
            var deliveriesViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Deliveries);
            var claimsViewModel = viewModels.First(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Claims);
            var sundryViewModel = viewModels.FirstOrDefault(vm => vm.TileType == RalteMexDashboardTileViewModel.Type.Sundry);

            trackedViewModel.TileCount = string.Empty;
            trackedViewModel.TileInfo = string.Empty;

            purchasesViewModel.TileCount = string.Empty;
            purchasesViewModel.TileInfo = string.Empty;

            collectionViewModel.TileCount = string.Empty;
            collectionViewModel.TileInfo = string.Empty;

            deliveriesViewModel.TileCount = string.Empty;
            deliveriesViewModel.TileInfo = string.Empty;

            claimsViewModel.TileCount = string.Empty;
            claimsViewModel.TileInfo = string.Empty;

            sundryViewModel.TileInfo = string.Empty;


            viewModels.ForEach(viewModel =>
            {
                // Only tiles that show extra info, other than sundry, get a loading indicator. The
                // sundry tile shows info text but never receives a count to wait for.
                var countsLoading = viewModel.ShouldDisplayExtraInfo && viewModel.TileType != RalteMexDashboardTileViewModel.Type.Sundry;
                viewModel.CountsLoading = countsLoading;
                viewModel.HasError = false;
            });

            DashboardTiles.Reset(viewModels);
        }

        /// <summary>
        /// Works tile by tile without looking up types, so unlike the other two configurators it
        /// cannot throw on a missing tile.
        /// </summary>
        private void ConfigureTilesWithErrorState()
        {
            var viewModels = DashboardTiles.ToList();

            viewModels.ForEach(viewModel =>
            {
                var hasError = viewModel.ShouldDisplayExtraInfo && viewModel.TileType != RalteMexDashboardTileViewModel.Type.Sundry;
                viewModel.HasError = hasError;
                viewModel.CountsLoading = false;
                // Example: a purchases tile with extra info shows a count of "-", HasError true
                // and the error text. A sundry tile with extra info gets only the error text, with
                // an empty count and HasError false. Tiles without extra info are blanked.
                viewModel.TileCount = hasError ? "-" : string.Empty;
                viewModel.TileInfo = viewModel.ShouldDisplayExtraInfo ? AppResources.DashboardTileInfoErrorMessage : string.Empty;
            });

            DashboardTiles.Reset(viewModels);
        }

        /// <summary>
        /// This is async void because a command runs it. When the user confirms, the session is
        /// cleared before moving to the splash screen. Declining the dialog does nothing, and no
        /// action is logged.
        /// </summary>
        private async void SignOutClickedAsync()
        {
            var confirmLogout = await DialogService.ShowMessage(
                    AppResources.LogOutConfirmationTitle,
                    AppResources.LogOutConfirmationMessage,
                    AppResources.Yes,
                    AppResources.No
                );

            if (confirmLogout)
            {
                LogLogOutAction();
                _userService.LogOut(false);
                NavigationService?.NavigateToSplashScreen();
            }
        }

        private void OnDashboardTileTappedCommand(RalteMexDashboardTileViewModel viewModel)
        {
            // Each tile carries its own callback, so this command needs no logic per tile type; a
            // null tile or callback is ignored.
            viewModel?.OnSelected?.Invoke();
        }

        private void NavigateToTrackedVehicles()
        {
            NavigationService?.NavigateToTrackedVehicles();
        }

        private void NavigateToPurchases()
        {
            NavigationService?.NavigateToPurchases();
        }

        private void NavigateToClaims()
        {
            NavigationService?.NavigateToClaims();
        }

        /// <summary>
        /// Passes the total cached by the last successful fetch, which is 0 if no fetch has
        /// completed yet.
        /// </summary>
        private void NavigateToSundry()
        {
            var input = new SundryInvoicesViewModel.Input
            {
                TotalDueAmount = _sundryTotalDueAmount
            };
            NavigationService?.NavigateToSundry(input);
        }

        private void NavigateToAppTutorial()
        {
            LogAppTutorialNavigation();
            NavigationService?.NavigateToAppTutorial();
        }

        private void NavigateToHelpAndSupport()
        {
            // Appends the CID campaign value to the configured link, then encodes the whole URL
            // before logging and navigating.
            var url = HelpAndSupportLink.UriAddQuery("CID", SupportLinkCampaignIdValue).UriEncode();
            LogAppHelpSupportNavigation();
            NavigationService?.NavigateToHelpAndSupport(url);
        }

        private void NavigateToFeedback()
        {
            LogFeedbackNavigation();
            NavigationService?.NavigateToFeedback(FeedbackFormLink);
        }

        private void NavigateToNotifications()
        {
            NavigationService?.NavigateToNotifications();
        }

        private void NavigateToAccountManagement()
        {
            NavigationService?.NavigateToAccountManagement();
        }

        private void NavigateToCollections()
        {
            NavigationService?.NavigateToCollections();
        }

        private void NavigateToDeliveries()
        {
            NavigationService?.NavigateToDeliveriesHome();
        }

        private void NavigateToBids()
        {
            NavigationService?.NavigateToBidOptions();
        }

        /// <summary>
        /// Only re-announces the two computed properties, which read the current user each time
        /// they are accessed.
        /// </summary>
        private void NotifyUserNameAndCompanyChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(UserName));
            RaisePropertyChanged(nameof(CompanyName));
        }
    }
}
