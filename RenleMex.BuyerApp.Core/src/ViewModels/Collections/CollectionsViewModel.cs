/*
 * Loads the collections list screen. FetchCollectionsAsync asks the collections service for
 * vehicles and gives the same result to both tab view models, the eligible-for-collection list and
 * the booked list. ViewState moves through Loading to Content or Error, and
 * ShouldDisplayCasErrorView records which kind of failure happened. That flag later decides
 * whether the error button opens email or retries. Loading the view, finishing a booking and
 * finishing a cancellation all trigger the same refetch.
 */
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Tab titles in display order: eligible vehicles first, then booked vehicles.
        /// </summary>
        public string[] Tabs { get; } = new string[] {
            AppResources.EligibleForCollectionVehiclesToggleTitle,
            AppResources.BookedVehiclesToggleTitle
        };

        private readonly ICollectionsService _collectionsService;

        public interface INavigationService
        {
            void NavigateToEmail();
        }

        /// <summary>
        /// The analytics logger is not stored here; it is only handed to the two tab view models.
        /// </summary>
        public CollectionsViewModel(ICollectionsService collectionsService, IAnalyticsLogger analyticsLogger)
        {
            _collectionsService = collectionsService;
            this.ViewState = new ViewState();

            ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);

            EligibleForCollectionVehiclesViewModel = new EligibleForCollectionVehiclesViewModel(analyticsLogger);
            BookedVehiclesViewModel = new BookedVehiclesViewModel(analyticsLogger);
        }

        private CollectionsType _collectionsType;
        public CollectionsType CollectionsType
        {
            get
            {
                return _collectionsType;
            }

            set
            {
                Set(ref _collectionsType, value);
            }
        }

        public INavigationService NavigationService { get; set; }

        public ViewState ViewState { get; }
        public string Title => AppResources.Collections;

        public string LoadingText => AppResources.LoadingCollectionsText;
        public string ErrorText => AppResources.CollectionsErrorText;
        public RelayCommand ErrorButtonTappedCommand { get; }

        /// <summary>
        /// Backing field for ShouldDisplayCasErrorView. It is set on each failed fetch, and no
        /// successful fetch resets it.
        /// </summary>
        private bool _hasCasError = false;
        public bool ShouldDisplayCasErrorView
        {
            get
            {
                return _hasCasError;
            }
            private set
            {
                Set(ref _hasCasError, value);
            }
        }

        public string CasErrorTitle => AppResources.CasErrorTitle;
        public string CasErrorMessage => AppResources.CasErrorMessage;
        public string CasErrorEmail => AppResources.CasErrorEmail;
        public string DefaultErrorTitle => AppResources.ErrorViewTitle;
        public string DefaultErrorMessage => AppResources.ErrorViewDetails;
        public string RetryButtonTitle => AppResources.TryAgain;

        public EligibleForCollectionVehiclesViewModel EligibleForCollectionVehiclesViewModel { get; }
        public BookedVehiclesViewModel BookedVehiclesViewModel { get; }

        /// <summary>
        /// async void entry points like this one cannot be awaited by the view; they only start a
        /// refetch.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchCollectionsAsync();
        }

        public async void OnBookingFinished()
        {
            await FetchCollectionsAsync();
        }

        public async void OnCancelFinished()
        {
            await FetchCollectionsAsync();
        }

        public virtual async Task FetchCollectionsAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                var collections = await _collectionsService.FetchCollectionsAsync();
                // Content is set before the tab view models are filled. If either setup throws,
                // the exception escapes these handlers with the state already at Content.
                this.ViewState.CurrentState = ViewState.State.Content;

                EligibleForCollectionVehiclesViewModel.SetupWithCollectionVehicles(collections);
                BookedVehiclesViewModel.SetupWithCollectionVehicles(collections);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                //do nothing
            }
            catch (ApiException)
            {
                // Cleared so a later tap on the error button retries instead of opening email.
                ShouldDisplayCasErrorView = false;
                this.ViewState.CurrentState = ViewState.State.Error;
            }
            catch (RalteMexService.CasAccountException)
            {
                // A CAS account failure turns the error button into an email action rather than a
                // retry.
                ShouldDisplayCasErrorView = true;
                this.ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// The branch uses the flag from the most recent failed fetch: email for a CAS account
        /// error, otherwise a fresh fetch.
        /// </summary>
        private async void OnErrorButtonTapped()
        {
            if (ShouldDisplayCasErrorView)
            {
                NavigationService?.NavigateToEmail();
            }
            else
            {
                await FetchCollectionsAsync();
            }
        }
    }
}
