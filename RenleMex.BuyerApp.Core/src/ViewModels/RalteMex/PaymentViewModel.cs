/*
 * Drives the payment screen that shows a payment page from a link fetched from the service. When
 * the view loads, it sends the open-banking URL from the input to the service, adds a CID query
 * parameter to the link it gets back, encodes the result and exposes it as PaymentUrl. ViewState
 * moves from Loading to Content on success or to Error on failure. The error flag records which
 * kind of failure happened, and the error button uses it to either open mail or retry.
 * ShouldOpenInBrowser and ShouldQuitPayment sort URL strings against fixed lists without changing
 * any state. All navigation goes through a settable NavigationService, and every call to it is
 * skipped while it is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PaymentViewModel : ViewModelBase
    {
        /// <summary>
        /// Added as the CID query parameter to every fetched link in FetchPaymentLinkAsync.
        /// </summary>
        const string PaymentCampaignId = "bap|obrovio|buyer-app|payment||invoice-details|make-a-payment";
        const string HsbcTermsLink = "https://www.business.hsbc.uk/open-payments-tc";
        const string HsbcPrivacyPolicyLink = "https://www.business.hsbc.uk/-/media/library/business-uk/pdfs/hsbc-open-payments-privacy-notice";
        const string HsbcTermsLinkNew = "https://www.business.hsbc.uk/en-gb/gb/generic/hsbc-open-payments-end-user-terms";
        const string HsbcPrivacyPolicyLinkNew = "https://www.business.hsbc.uk/en-gb/gb/generic/hsbc-open-payments-privacy-notice";
        const string ObrovioTermsLink = "https://www.vehiclesales.example/About-Us/Terms-and-Conditions";
        const string ObrovioPrivacyPolicyLink = "https://www.vehiclesales.example/About-Us/Privacy-Policy";
        const string ObrovioFundingFacilityLink = "https://www.vehiclesales.example/Landing-pages/Finance-your-forecourt";

        readonly IOAuthTokenRepository _tokenRepository;
        readonly IRalteMexService _ralteMexService;

        /// <summary>
        /// Holds the last link the service returned; only its Href is read, and each fetch or retry
        /// overwrites it.
        /// </summary>
        private Link _paymentLink;
        
        private string _paymentUrl;
        /// <summary>
        /// Backing field for ShouldDisplayCasAccountErrorView: set to true only by the account
        /// exception and to false by ApiException.
        /// </summary>
        private bool _hasCasError;
        /// <summary>
        /// Copied from the input once, so the first fetch and every retry send the same value.
        /// </summary>
        readonly string _openBankingPaymentUrl;

        readonly IAppConfiguration _appConfiguration;

        /// <summary>
        /// Substrings tested by ShouldOpenInBrowser; a URL that contains any entry anywhere in its
        /// text counts as a match.
        /// </summary>
        readonly string[] _urlsToOpenInBrowser = {HsbcPrivacyPolicyLink, HsbcPrivacyPolicyLinkNew, HsbcTermsLink, HsbcTermsLinkNew, ObrovioTermsLink, ObrovioPrivacyPolicyLink, ObrovioFundingFacilityLink};
        /// <summary>
        /// Exact strings tested by ShouldQuitPayment; the constructor fills the list from the
        /// configured base URL.
        /// </summary>
        readonly List<string> _urlsToQuitPayment = new List<string>();

        public PaymentViewModel(IAppConfiguration appConfiguration,
                                IRalteMexService ralteMexService,
                                IOAuthTokenRepository tokenRepository,
                                PaymentInput input)
        {
            _appConfiguration = appConfiguration;
            _openBankingPaymentUrl = input.OpenBankingPaymentUrl;
            _ralteMexService = ralteMexService;
            _tokenRepository = tokenRepository;
            
            Input = input;

            // There is no default case, so a location outside these three leaves BackButtonText
            // null.
            switch (input.PaymentOpenedLocation)
            {
                case PaymentOpenedLocation.Purchases:
                    BackButtonText = AppResources.BackToPurchasesButtonText;
                    break;
                case PaymentOpenedLocation.Deliveries:
                    BackButtonText = AppResources.BackToDeliveriesButtonText;
                    break;
                case PaymentOpenedLocation.Sundry:
                    BackButtonText = AppResources.BackToSundryInvoiceButtonText;
                    break;
            }

            ViewState = new ViewState();

            // With base B the list holds B + "/purchases" and B + "/raltemex/invoices"; a visited
            // URL with an added slash or query string will not match.
            _urlsToQuitPayment.Add(appConfiguration.AuctionViewBaseUrl + "/purchases");
            _urlsToQuitPayment.Add(appConfiguration.AuctionViewBaseUrl + "/raltemex/invoices");

            BackToPurchasesListCommand = new RelayCommand(BackToPurchasesListPressed);
            BackCommand = new RelayCommand(BackButtonPressed);
            ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);
        }

        public string PaymentUrl
        {
            get => _paymentUrl;
            set => Set(ref _paymentUrl, value);
        }

        public bool ShouldDisplayCasAccountErrorView
        {
            get => _hasCasError;
            set => Set(ref _hasCasError, value);
        }

        public PaymentInput Input { get; private set; }

        public string PaymentLinksHostName => _appConfiguration.PaymentLinksHostName;

        public string BackButtonText { get; }

        /// <summary>
        /// Reads the repository on every access, so it returns the token current at that moment
        /// rather than one captured at construction.
        /// </summary>
        public string AccessToken => _tokenRepository.Token.Value;

        public RelayCommand BackCommand { get; }

        /// <summary>
        /// These are the callbacks the view model raises; because NavigationService can be null,
        /// every call site uses ?. and does nothing while it is unset.
        /// </summary>
        public interface INavigationService
        {
            void Dismiss();
            void OpenPaymentDismissConfirmation();
            void NavigateToMail();
            void NavigateToPurchasesList();
        }

        public INavigationService NavigationService { get; set; }
        public ViewState ViewState { get; }
        public RelayCommand ErrorButtonTappedCommand { get; }
        public RelayCommand BackToPurchasesListCommand { get; }

        public string LoadingText => AppResources.PaymentPageLoadingText;

        #region Texts
        public string CasErrorTitle => AppResources.CasErrorTitle;
        public string CasErrorMessage => AppResources.CasErrorMessage;
        public string CasErrorEmail => AppResources.CasErrorEmail;
        public string ErrorTitle => AppResources.GenericErrorTitle;
        public string ErrorMessage => AppResources.PaymentPageErrorText;
        public string RetryButtonTitle => AppResources.TryAgain;
        public string UnavailablePaymentOnOlderOSTitle => AppResources.UnavailablePaymentOnOlderOSTitle;
        public string UnavailablePaymentOnOlderOSText => AppResources.UnavailablePaymentOnOlderOSText;
        public string BackButtonTitle => AppResources.Back;
        #endregion

        /// <summary>
        /// Second half of the back flow: BackButtonPressed only opens the confirmation, and this
        /// method performs the actual dismiss.
        /// </summary>
        public void OnPaymentDismissConfirmed()
        {
            NavigationService?.Dismiss();
        }

        public enum PaymentOpenedLocation
        {
            Purchases,
            Deliveries,
            Sundry
        }
        
        public class PaymentInput
        {
            public PaymentOpenedLocation PaymentOpenedLocation { get; set; }
            public string OpenBankingPaymentUrl { get; set; }
        }

        /// <summary>
        /// async void suits a view lifecycle hook, but the caller cannot await it or observe when
        /// the fetch finishes.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchPaymentLinkAsync();
        }

        /// <summary>
        /// Sets Loading first so a retry shows the loading state again. Only ApiException and the
        /// account exception are caught; any other exception propagates and ViewState stays at
        /// Loading.
        /// </summary>
        public virtual async Task FetchPaymentLinkAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                _paymentLink = await _ralteMexService.FetchPaymentLink(_openBankingPaymentUrl);
                // The CID parameter is added before encoding, so the encoding covers the added
                // query as well.
                PaymentUrl = _paymentLink.Href
                                         .UriAddQuery("CID", PaymentCampaignId)
                                         .UriEncode();
                ViewState.CurrentState = ViewState.State.Content;
            }
            catch (ApiException)
            {
                // Cleared so that an earlier account error does not make the error button open
                // mail after a later generic failure.
                ShouldDisplayCasAccountErrorView = false;
                ViewState.CurrentState = ViewState.State.Error;
            }
            catch (RalteMexService.CasAccountException)
            {
                ShouldDisplayCasAccountErrorView = true;
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Trims the URL, then returns true if it contains any entry in the list; a listed link
        /// followed by extra query text still matches because the test is by substring.
        /// </summary>
        public bool ShouldOpenInBrowser(string url)
        {
            url = url.Trim();

            return _urlsToOpenInBrowser.Where(url.Contains).Any();
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison after Trim; only the two strings built in the
        /// constructor return true.
        /// </summary>
        public bool ShouldQuitPayment(string url)
        {
            return _urlsToQuitPayment.Contains(url.Trim());
        }

        void BackButtonPressed()
        {
            NavigationService?.OpenPaymentDismissConfirmation();
        }

        void BackToPurchasesListPressed()
        {
            NavigationService?.NavigateToPurchasesList();
        }

        /// <summary>
        /// During an account error the button opens mail and stops there; otherwise it retries the
        /// fetch, which resets ViewState to Loading.
        /// </summary>
        private async void OnErrorButtonTapped()
        {
            if (ShouldDisplayCasAccountErrorView)
            {
                NavigationService?.NavigateToMail();
                return;
            }

            await FetchPaymentLinkAsync();
        }
    }
}
