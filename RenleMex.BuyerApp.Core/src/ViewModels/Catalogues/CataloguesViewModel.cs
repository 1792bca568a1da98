/*
 * Drives the sale catalogue screen. It fetches all catalogues through the catalogue service,
 * builds today and tomorrow lists of cell view models, and moves a shared ViewState between
 * loading, content, no-content and error. Appearing, retrying and refocusing a tab all call the
 * same fetch, and a flag keeps fetches from overlapping. Tapping a cell hands its branch data and
 * the selected tab to the navigation service. Tab changes and screen appearances are reported to
 * the analytics logger.
 */
using System.Collections.Generic;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using System.Linq;
using RenleMex.BuyerApp.Core.Analytics;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{
    public enum CatalogueListType
    {
        /// <summary>
        /// Tabs lists its titles in the order of these values, with today at index 0.
        /// </summary>
        Today = 0,
        Tomorrow
    }

    public class CataloguesViewModel : ViewModelBase
    {
        private const string ScreenName = "sale_catalogue:all";
        private const string ToggleActionName = "toggle";
        private const string ToggleParameter = "toggle_parameter";

        private readonly ICataloguesService _cataloguesService;
        
        private CatalogueListType _catalogueListType;
        /// <summary>
        /// Set for the whole of a fetch, so calls arriving while one is awaiting return at once.
        /// </summary>
        private bool _fetchCataloguesInProgress;
        private IAnalyticsLogger _analyticsLogger;

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenName, null);
        }

        private void LogToggleChanged()
        {
            // Logs the enum name of the new tab, for example "Tomorrow".
            var toggleParameter = new Dictionary<string, string>()
            {
                { ToggleParameter, $"{CatalogueListType}" }
            };

            _analyticsLogger.LogAction(ToggleActionName, toggleParameter);
        }

        public string[] Tabs { get; } = {
                AppResources.TodaySales,
                AppResources.TomorrowSales
            };

        public CataloguesViewModel(ICataloguesService cataloguesService, IAnalyticsLogger analyticsLogger)
        {
            _cataloguesService = cataloguesService;
            _analyticsLogger = analyticsLogger;
            TodayCatalogues = new SmartObservableCollection<CatalogueCellViewModel>();
            TomorrowCatalogues = new SmartObservableCollection<CatalogueCellViewModel>();
            ViewState = new ViewState();
            // Both commands reuse the one fetch. The async lambdas become async void actions, so
            // nothing awaits them.
            RetryLoadingCataloguesCommand = new RelayCommand(async () => await FetchCataloguesAsync());
            TabRefocusCommand = new RelayCommand(async () => await FetchCataloguesAsync());
            ItemTappedCommand = new RelayCommand<CatalogueCellViewModel>(OnItemTapped);
        }

        public INavigationService NavigationService { get; set; }

        public ViewState ViewState { get; }

        public SmartObservableCollection<CatalogueCellViewModel> TodayCatalogues { get; }

        public SmartObservableCollection<CatalogueCellViewModel> TomorrowCatalogues { get; }

        public string Title => AppResources.CataloguesTopTitle;

        public string LoadingText => AppResources.LoadingCatalogues;

        public string NoCataloguesFoundText => AppResources.NoCataloguesFound;

        public RelayCommand RetryLoadingCataloguesCommand { get; }

        public RelayCommand TabRefocusCommand { get; set; }

        public RelayCommand<CatalogueCellViewModel> ItemTappedCommand { get; }

        public CatalogueListType CatalogueListType
        {
            get => _catalogueListType;
            set
            {
                // Set returns true only when the value actually changes, so re-selecting the
                // current tab is not logged.
                if (Set(ref _catalogueListType, value))
                {
                    LogToggleChanged();
                }
            }
        }

        private bool HasCatalogues => TodayCatalogues.Any() || TomorrowCatalogues.Any();

        /// <summary>
        /// This is async void, so a view can call it directly, but the caller cannot await the
        /// fetch.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogViewWillAppear();
            await FetchCataloguesAsync();
        }

        public virtual async Task FetchCataloguesAsync()
        {
            if (_fetchCataloguesInProgress)
            {
                return;
            }

            // Only an empty screen shows the loading state. A refresh over existing items keeps
            // them on screen.
            if (!HasCatalogues)
            {
                ViewState.CurrentState = ViewState.State.Loading;
            }

            try
            {
                _fetchCataloguesInProgress = true;
                var catalogues = await _cataloguesService.FetchCataloguesAsync();

                // An empty result sets NoContent but leaves both collections as they were.
                if (catalogues.Any())
                {
                    TodayCatalogues.Reset(catalogues.TodayCatalogues.Select(catalogue => new CatalogueCellViewModel(catalogue)).ToList());
                    TomorrowCatalogues.Reset(catalogues.TomorrowCatalogues.Select(catalogue => new CatalogueCellViewModel(catalogue)).ToList());

                    ViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    ViewState.CurrentState = ViewState.State.NoContent;
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            { }
            catch (ApiException)
            {
                // Keep displaying the cached catalogues if any are available
                if (!HasCatalogues)
                {
                    // Reached only on an ApiException with nothing cached. A
                    // RequestCanceledDueToNoReauthException is swallowed without touching
                    // ViewState, and other exceptions propagate after the finally block.
                    ViewState.CurrentState = ViewState.State.Error;
                }
            }
            finally
            {
                // Cleared in finally, so a failed fetch does not block every later one.
                _fetchCataloguesInProgress = false;
            }
        }

        private void OnItemTapped(CatalogueCellViewModel catalogueCellViewModel)
        {
            if (catalogueCellViewModel == null)
            {
                return;
            }

            // Without a navigation service the tap does nothing. The input carries the currently
            // selected tab along with the cell's name, detail URL and branch code.
            NavigationService?.NavigateToAuctionCentre(new AuctionCentreViewModel.Input
            {
                Title = catalogueCellViewModel.AuctionCentreName,
                CatalogueListType = CatalogueListType,
                SalesUri = catalogueCellViewModel.Catalogue.SaleCatalogueDetailUrl,
                BranchCode = catalogueCellViewModel.Catalogue.BranchCode
            });
        }

        public interface INavigationService
        {
            void NavigateToAuctionCentre(AuctionCentreViewModel.Input input);
        }
    }
}
