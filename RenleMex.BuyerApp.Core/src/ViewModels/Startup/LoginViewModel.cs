/*
 * Backs the login screen: it holds the trimmed email and password, exposes texts and
 * campaign-tagged links, and runs the login flow against the user service. LoginAsync sorts the
 * returned user info by its trade-view and auction-view claims into three outcomes: entering the
 * app, going to the non-trade screen, or showing an error here. It maps
 * InvalidCredentialsException and OAuthException to an error message or a retry dialog.
 * ConnectionInProgress is the shared busy flag for each attempt and drives LoginEnabled, the
 * button title and whether the register and forgot-password commands can run. Navigation happens
 * only once the view has assigned NavigationService.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Views;
using System;
using System.Runtime.CompilerServices;
using RenleMex.BuyerApp.Core.Analytics;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    public class LoginViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        string _emailAddress;
        string _password;
        IUserService _userService;
        IBiometricAuthenticationService _biometricAuthenticationService;
        IAnalyticsLogger _analyticsLogger;
        IAppConfiguration _appConfiguration;

        private const string ScreenState = "Login";
        private const string UnsuccessfulLoginAction = "UnsuccessfulLogin";
        /// <summary>
        /// Reason values sent under the "reason" key with UnsuccessfulLoginAction; NonTradeAccount
        /// is used when only the auction-view claim is present, and NoAVAccount when neither claim
        /// is present.
        /// </summary>
        private const string UnsuccessfulLoginNoTradeViewClaimReason = "NonTradeAccount";
        private const string UnsuccessfulLoginNoAuctionViewClaimReason = "NoAVAccount";
        private const string UnsuccessfulLoginInvalidCredentialsReason = "InvalidCredentials";
        private const string UnsuccessfulLoginInvalidConnectivityReason = "ConnectivityIssues";
        private const string UnsuccessfulLoginServiceUnavailableReason = "ServiceUnavailable";
        /// <summary>
        /// Campaign ids that are appended as the CID query parameter to the external links built
        /// from configuration.
        /// </summary>
        private const string ForgotPasswordCampaignId = "bap|obrovio|buyer-app|manage-account||login|forgot-password";
        private const string RegisterCampaignId = "bap|obrovio|buyer-app|registration||login|register";
        private const string TermsAndConditionsCampaignId = "bap|obrovio|buyer-app|legal||login|terms-conditions";
        private const string PrivacyPolicyCampaignId = "bap|obrovio|buyer-app|legal||login|privacy-policy";

        public LoginViewModel(IUserService userService, IBiometricAuthenticationService biometricAuthenticationService, IAppConfiguration appConfiguration, IAnalyticsLogger analyticsLogger, IDialogService dialogService)
        {
            _userService = userService;
            _biometricAuthenticationService = biometricAuthenticationService;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;

            DialogService = dialogService;

            // LoginCommand has no CanExecute predicate, so unlike the two link commands it is not
            // disabled by ConnectionInProgress.
            LoginCommand = new RelayCommand(async () => await LoginAsync());
            ClearFieldsCommand = new RelayCommand(ClearFields);
            // Each link command passes the configured link through UriAddQuery with key CID and
            // its campaign id, then through UriEncode. It can run only while no login is in
            // progress, and ConnectionInProgress raises CanExecuteChanged on it when the flag
            // flips.
            ForgotPasswordCommand = new RelayCommand(() => NavigationService?.NavigateToForgotPassword(_appConfiguration.ForgotPasswordLink.UriAddQuery("CID", ForgotPasswordCampaignId).UriEncode()), () => !ConnectionInProgress);
            RegisterCommand = new RelayCommand(() => NavigationService?.NavigateToRegistration(_appConfiguration.RegisterLink.UriAddQuery("CID", RegisterCampaignId).UriEncode()), () => !ConnectionInProgress);
        }

        public INavigationService NavigationService { get; set; }

        public IDialogService DialogService { get; }

        public string WelcomeMessage => Resx.AppResources.LoginWelcomeMessage;

        public string EmailPlaceholder => Resx.AppResources.EmailPlaceholder;

        public string PasswordPlaceholder => Resx.AppResources.PasswordPlaceholder;

        /// <summary>
        /// Switches to the in-progress title while a login runs; the ConnectionInProgress setter
        /// raises this property's change notification.
        /// </summary>
        public string LoginButtonTitle => ConnectionInProgress ? Resx.AppResources.LoggingInButtonTitle : Resx.AppResources.LoginButtonTitle;

        public string ForgotPasswordButtonTitle => Resx.AppResources.ForgotPasswordButtonTitle;

        public string RegisterButtonTitle => Resx.AppResources.RegisterButtonTitle;

        public string FooterMessage => Resx.AppResources.LoginFooterMessage;

        public string TermsAndConditions => Resx.AppResources.TermsAndConditions; 

        public string PrivacyPolicy => Resx.AppResources.PrivacyPolicy; 

        /// <summary>
        /// Recomputed from configuration on every read rather than cached.
        /// </summary>
        public string TermsAndConditionsLink => _appConfiguration.TermsAndConditionsLink.UriAddQuery("CID", TermsAndConditionsCampaignId).UriEncode();

        public string PrivacyPolicyLink => _appConfiguration.PrivacyPolicyLink.UriAddQuery("CID", PrivacyPolicyCampaignId).UriEncode();

        public string CustomerServicePhoneNumber => Resx.AppResources.CustomerServicePhoneNumber;


        /// <summary>
        /// Raises a change notification on every assignment, even of an unchanged value, unlike the
        /// fields that go through Set; its backing field is declared further down.
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;

            set
            {
                _errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        public string EmailAddress
        {
            get => _emailAddress;

            set
            {
                // Surrounding whitespace is trimmed, so " abc " is stored as "abc"; input made
                // only of spaces becomes empty and keeps LoginEnabled false.
                UpdateFormField(ref _emailAddress, value.Trim());
            }
        }

        public string Password
        {
            get => _password;

            set
            {
                // Stored exactly as entered, with no trimming, unlike EmailAddress.
                UpdateFormField(ref _password, value);
            }
        }

        /// <summary>
        /// Has no backing field, so its change notification is raised by hand from UpdateFormField
        /// and from the ConnectionInProgress setter.
        /// </summary>
        public bool LoginEnabled
        {
            get => !string.IsNullOrEmpty(EmailAddress) && !string.IsNullOrEmpty(Password) && !ConnectionInProgress;
        }

        bool _connectionInProgress;
        public bool ConnectionInProgress
        {
            get => _connectionInProgress;

            internal set
            {
                // Set returns true only when the value actually changes, so the dependent
                // properties and commands are notified once per transition.
                if (Set(ref _connectionInProgress, value))
                {
                    RaisePropertyChanged(nameof(LoginEnabled));
                    RaisePropertyChanged(nameof(LoginButtonTitle));
                    RegisterCommand.RaiseCanExecuteChanged();
                    ForgotPasswordCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public RelayCommand LoginCommand { get; private set; }

        public RelayCommand ClearFieldsCommand { get; set; }

        public RelayCommand ForgotPasswordCommand { get; private set; }

        public RelayCommand RegisterCommand { get; private set; }

        /// <summary>
        /// Implemented by the view layer; NavigateToBiometricEnrollment hands the entered email and
        /// password to the enrollment screen, which stores them.
        /// </summary>
        public interface INavigationService
        {
            void NavigateHome(HomeViewModel.Input input);

            void NavigateToNoTradeView();

            void NavigateToBiometricEnrollment(string email, string password, Dictionary<string, string> analyticsParameters);

            void NavigateToRegistration(string url);

            void NavigateToForgotPassword(string url);
        }

        private string _errorMessage;

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState);
        }

        /// <summary>
        /// Combines the reason with the role and AAID taken from the user info.
        /// </summary>
        private void LogNoTradeViewClaim(UserInfoResponse userInfoResponse)
        {
            var parameters = CreateLoginUnsuccessfulParameters(UnsuccessfulLoginNoTradeViewClaimReason);
            AddUserRelatedParameters(userInfoResponse, parameters);
            _analyticsLogger.LogAction(UnsuccessfulLoginAction, parameters);
        }

        private void LogNoAuctionViewClaim(UserInfoResponse userInfoResponse)
        {
            var parameters = CreateLoginUnsuccessfulParameters(UnsuccessfulLoginNoAuctionViewClaimReason);
            AddUserRelatedParameters(userInfoResponse, parameters);
            _analyticsLogger.LogAction(UnsuccessfulLoginAction, parameters);
        }

        private void LogUnsuccessfulLoginDueToInvalidCredentials()
        {
            _analyticsLogger.LogAction(UnsuccessfulLoginAction,
                CreateLoginUnsuccessfulParameters(UnsuccessfulLoginInvalidCredentialsReason));
        }

        private void LogUnsuccessfulLoginDueToConnectivityError()
        {
            _analyticsLogger.LogAction(UnsuccessfulLoginAction,
                CreateLoginUnsuccessfulParameters(UnsuccessfulLoginInvalidConnectivityReason));
        }

        private void LogUnsuccessfulLoginDueToServiceUnavailable()
        {
            _analyticsLogger.LogAction(UnsuccessfulLoginAction,
                CreateLoginUnsuccessfulParameters(UnsuccessfulLoginServiceUnavailableReason));
        }


        private Dictionary<string, string> CreateLoginUnsuccessfulParameters(string reason)
        {
            return new Dictionary<string, string>
            {
                {"reason", reason}
            };
        }

        /// <summary>
        /// Overwrites any existing role or AAID entries; both values come from the OAuth user info.
        /// </summary>
        private void AddUserRelatedParameters(UserInfoResponse userInfoResponse, Dictionary<string, string> parameters)
        {
            parameters["role"] = userInfoResponse.OAuthUserInfoResponse.AnalyticsRole;
            parameters["AAID"] = userInfoResponse.OAuthUserInfoResponse.AnalyticsId;
        }

        /// <summary>
        /// Claims are checked in order, trade view first, so an account with both claims takes the
        /// success path. Retry dialogs call LoginAsync again from inside a catch, so attempts nest.
        /// The inner call sets ConnectionInProgress to true with no change, its finally sets it to
        /// false, and the outer finally then changes nothing. Exceptions of other types propagate
        /// once the flag is reset.
        /// </summary>
        public async Task LoginAsync()
        {
            try
            {
                // Set before the await so the button title and link commands update while the
                // request is pending.
                ConnectionInProgress = true;
                var userInfoResponse = await _userService.LoginAsync(EmailAddress, Password);

                if (userInfoResponse.OAuthUserInfoResponse.HasTradeViewClaim)
                {
                    await HandleSuccessfulLoginWithTradeViewClaim(userInfoResponse);
                }
                else if (userInfoResponse.OAuthUserInfoResponse.HasAuctionViewClaim)
                {
                    HandleNoTradeViewClaim(userInfoResponse);
                }
                else
                {
                    HandleNoAuctionViewClaim(userInfoResponse);
                }
            }
            catch (InvalidCredentialsException)
            {
                HandleInvalidCredentialsError();
            }
            catch (OAuthException oauthException)
            {
                if (oauthException.IsConnectivityIssue)
                {
                    await HandleConnectivityError();
                }
                else
                {
                    await HandleServiceUnavailableError();
                }
            }
            finally
            {
                ConnectionInProgress = false;
            }
        }

        private async Task HandleSuccessfulLoginWithTradeViewClaim(UserInfoResponse userInfoResponse)
        {
            // MarkUserAsLoggedIn runs outside the try, so a later failure does not undo it; any
            // exception from notification registration or navigation leads to the
            // service-unavailable dialog, whose Retry repeats the whole login.
            ErrorMessage = null;
            _userService.MarkUserAsLoggedIn(userInfoResponse);
            try
            {
                await _userService.RegisterForNotificationsAsync();
                
                var pushAnalyticsParameters = new Dictionary<string, string>();
                AddUserRelatedParameters(userInfoResponse, pushAnalyticsParameters);

                // Enrollment is offered only when the device has biometric authentication and the
                // user has not skipped enrollment before; otherwise the user goes straight home
                // with the same role and AAID parameters.
                if (_biometricAuthenticationService.HasBiometricAuthentication && !_userService.SkippedBiometricEnrollment)
                {
                    NavigationService?.NavigateToBiometricEnrollment(EmailAddress, Password, pushAnalyticsParameters);
                }
                else
                {
                    var input = new HomeViewModel.Input
                    {
                        AnalyticsParameters = pushAnalyticsParameters
                    };

                    NavigationService?.NavigateHome(input);
                }
            }
            catch
            {
                await HandleServiceUnavailableError();
            }
        }

        /// <summary>
        /// Reached when the auction-view claim is present without the trade-view claim; it clears
        /// any earlier error, logs and navigates away.
        /// </summary>
        private void HandleNoTradeViewClaim(UserInfoResponse userInfoResponse)
        {
            ErrorMessage = null;
            LogNoTradeViewClaim(userInfoResponse);
            NavigationService?.NavigateToNoTradeView();
        }

        private void HandleNoAuctionViewClaim(UserInfoResponse userInfoResponse)
        {
            // The resource text is formatted with the customer service number as its placeholder
            // argument, and the user stays on this screen.
            ErrorMessage = string.Format(Resx.AppResources.NoAuctionViewClaimErrorMessage, Resx.AppResources.CustomerServicePhoneNumber); 
            LogNoAuctionViewClaim(userInfoResponse);
        }

        private void HandleInvalidCredentialsError()
        {
            LogUnsuccessfulLoginDueToInvalidCredentials();
            ErrorMessage = Resx.AppResources.InvalidCredentialsErrorMessage;
        }

        private async Task HandleConnectivityError()
        {
            LogUnsuccessfulLoginDueToConnectivityError();

            // A true result is treated as Retry and starts a nested login with the current field
            // values; on Cancel the method simply returns.
            if (await DialogService.ShowMessage(Resx.AppResources.ConnectivityErrorTitle, Resx.AppResources.ConnectivityErrorMessage, Resx.AppResources.Retry, Resx.AppResources.Cancel))
            {
                await LoginAsync();
            }
        }

        private async Task HandleServiceUnavailableError()
        {
            LogUnsuccessfulLoginDueToServiceUnavailable();

            if (await DialogService.ShowMessage(Resx.AppResources.ServiceUnavailableTitle, Resx.AppResources.ServiceUnavailableMessage, Resx.AppResources.Retry, Resx.AppResources.Cancel))
            {
                await LoginAsync();
            }
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, EmailAddress or
        /// Password, so Set raises the right notification. LoginEnabled is compared before and
        /// after and raised only when it flips. For example, with email "abc" and an empty
        /// password, the first password character flips it from false to true and raises it, while
        /// the second raises nothing for it.
        /// </summary>
        private void UpdateFormField(ref string field, string value, [CallerMemberName] string propertyName = null)
        {
            var wasLoginEnabled = LoginEnabled;
            Set(ref field, value, propertyName: propertyName);
            if (wasLoginEnabled != LoginEnabled)
            {
                RaisePropertyChanged(nameof(LoginEnabled));
            }
        }

        /// <summary>
        /// Goes through the property setters, so the field notifications and LoginEnabled update
        /// just as they do for typed input.
        /// </summary>
        private void ClearFields()
        {
            EmailAddress = string.Empty;
            Password = string.Empty;
        }
    }
}
