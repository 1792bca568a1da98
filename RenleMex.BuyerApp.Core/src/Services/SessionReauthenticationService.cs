/*
 * Handles expired sessions reported by the API client by trying to log the user in again silently
 * and replaying the requests that failed. Each notification is routed through the dispatcher to a
 * single handler, and a flag makes overlapping expirations return early while one is being
 * handled. If nobody is logged in, the pending unauthorized requests are only cancelled. If
 * biometrics and a login email are available, the stored password is fetched through the biometric
 * prompt and used to log in again, releasing the queued requests on success. In every other case
 * the requests are cancelled, the user is logged out and the weak logged-out event is raised, and
 * each attempt is reported to analytics with a reason and login type.
 */
using System;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Core.Views;
using WeakEvent;
using Object = System.Object;

namespace RenleMex.BuyerApp.Core.Services
{
    public class SessionReauthenticationService : ISessionReauthenticationService
    {
        private const string BiometricDialogScreenState = "Biometric_auth";
        private const string SuccessfulLoginStatus = "SuccessfulLogin";
        private const string UnsuccessfulLoginStatus = "UnsuccessfulLogin";
        private const string UnsuccessfulLoginNoTradeViewClaimReason = "NonTradeAccount";
        private const string UnsuccessfulLoginNoAuctionViewClaimReason = "NoAVAccount";
        private const string UnsuccessfulLoginInvalidCredentialsReason = "InvalidCredentials";
        private const string UnsuccessfulLoginInvalidConnectivityReason = "ConnectivityIssues";
        private const string UnsuccessfulLoginServiceUnavailableReason = "ServiceUnavailable";
        private const string UnsuccessfulLoginCanceledReason = "Canceled";

        private bool _isHandlingSessionExpiration = false;

        private readonly IApiClient _apiClient;
        private readonly IUserService _userService;
        private readonly IBiometricAuthenticationService _biometricAuthenticationService;
        private readonly BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo _biometricEnrollmentUiInfo;
        private readonly IDispatcher _dispatcher;
        private readonly ITaskDelayer _taskDelayer;
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// WeakEventSource keeps its subscribers by weak reference, so listening to these events
        /// does not keep view models or pages alive.
        /// </summary>
        private readonly WeakEventSource<EventArgs> _loggedOutSource = new WeakEventSource<EventArgs>();
        private readonly WeakEventSource<EventArgs> _reauthenticatedSource = new WeakEventSource<EventArgs>();

        public event EventHandler<EventArgs> WeakLoggedOut
        {
            add => _loggedOutSource.Subscribe(value);
            remove => _loggedOutSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> WeakReauthenticated
        {
            add => _reauthenticatedSource.Subscribe(value);
            remove => _reauthenticatedSource.Unsubscribe(value);
        }

        public IDialogService DialogService { get; }

        public SessionReauthenticationService(
            IUserService userService,
            IBiometricAuthenticationService biometricAuthenticationService,
            BiometricEnrollmentViewModel.IBiometricEnrollmentUiInfo biometricEnrollmentUiInfo,
            IApiClient apiClient,
            IDispatcher dispatcher,
            ITaskDelayer taskDelayer,
            IAnalyticsLogger analyticsLogger,
            IDialogService dialogService)
        {
            _apiClient = apiClient;
            _userService = userService;
            _biometricAuthenticationService = biometricAuthenticationService;
            _biometricEnrollmentUiInfo = biometricEnrollmentUiInfo;
            _dispatcher = dispatcher;
            _taskDelayer = taskDelayer;
            _analyticsLogger = analyticsLogger;

            DialogService = dialogService;

            // This subscription is a normal strong handler, so the API client keeps this service
            // reachable for as long as the client lives.
            _apiClient.SessionExpiredEvent += OnSessionExpired;
        }

        public void OnSessionExpired(Object sender, EventArgs e)
        {
            // The handler is async void and runs on the dispatcher, so exceptions it does not
            // catch are not observed by the API client.
            _dispatcher.Dispatch(() => HandleSessionExpiration());
        }

        /// <summary>
        /// Async void because it is fired from the dispatcher; exceptions other than those caught
        /// below escape unobserved, though the guard flag is still cleared.
        /// </summary>
        private async void HandleSessionExpiration()
        {
            // The check and the set below both run before the first await, so a second dispatched
            // expiration that arrives during the biometric login returns here.
            if (_isHandlingSessionExpiration)
            {
                return;
            }

            _isHandlingSessionExpiration = true;

            try
            {
                // With no logged-in user there is no session to restore, so no logout happens and
                // no event is raised.
                if (!_userService.IsUserLoggedIn)
                {
                    _apiClient.CancelUnauthorizedRequests();
                }
                else if (_biometricAuthenticationService.HasBiometricAuthentication
                        && !string.IsNullOrEmpty(_userService.User.LoginEmail))
                {
                    await LogInUsingBiometricsAndRexecuteRequestsAsync();
                }
                else
                {
                    CancelUnauthorizedRequestsAndLogOut();
                }
            }
            finally
            {
                _isHandlingSessionExpiration = false;
            }
        }

        private async Task LogInUsingBiometricsAndRexecuteRequestsAsync()
        {
            string email = _userService.User.LoginEmail;
            // The catch below returns, so the login further down only runs with a password that
            // GetPasswordAsync actually returned.
            string password = string.Empty;
            try
            {
                _analyticsLogger.LogState(BiometricDialogScreenState);
                password = await _biometricAuthenticationService.GetPasswordAsync(email);
            }
            catch (PasswordDecryptionException passwordDecryptionException)
            {
                // The analytics reason is the name of the exception's Reason value. Decryption
                // failures log out without showing a dialog.
                LogUnsuccessfulLoginAction(passwordDecryptionException.Reason.ToString());
                CancelUnauthorizedRequestsAndLogOut();
                return;
            }

            try
            {
                // After canceling biometric prompt we have to wait a short moment before
                // launching the new request. The plugin has a weird behaviour here and returns
                // prematurely, allowing the second call to the endpoint to execute before the first token has
                // returned
                await _taskDelayer.Delay(TimeSpan.FromMilliseconds(500));
                // InvalidCredentialsException and OAuthException are handled below, and any other
                // exception passes up to HandleSessionExpiration.
                UserInfoResponse userInfoResponse = await _userService.LoginAsync(email, password);
                // Trade view claim means success. With neither claim the reason is NoAVAccount.
                // With only an auction view claim the reason is NonTradeAccount.
                if (userInfoResponse.OAuthUserInfoResponse.HasTradeViewClaim)
                {
                    LogSuccessfulLoginAction();
                    // The new token and user details are stored before the queued requests are
                    // released, and the reauthenticated event fires only after that release.
                    _userService.UpdateSessionToken(userInfoResponse.OAuthUserInfoResponse.Token);
                    _userService.UpdateUserInfoWithUserNameAndCompanyName();
                    _userService.UpdateCardColour(userInfoResponse.CardColour);
                    _apiClient.ExecuteUnauthorizedRequests();
                    _reauthenticatedSource.Raise(this, new EventArgs());
                }
                else if (!userInfoResponse.OAuthUserInfoResponse.HasAuctionViewClaim)
                {
                    LogUnsuccessfulLoginAction(UnsuccessfulLoginNoAuctionViewClaimReason);
                    // The customer service phone number fills the placeholder in the resource
                    // message.
                    await DisplayDialogAndLogOutAsync(AppResources.LoginErrorTitle,
                        string.Format(AppResources.NoAuctionViewClaimErrorMessage,
                            AppResources.CustomerServicePhoneNumber));
                }
                else
                {
                    // No trade account
                    LogUnsuccessfulLoginAction(UnsuccessfulLoginNoTradeViewClaimReason);
                    await DisplayDialogAndLogOutAsync(AppResources.LoginErrorTitle, AppResources.NoTradeAccountDetailsMessage);
                }
            }
            catch (InvalidCredentialsException)
            {
                LogUnsuccessfulLoginAction(UnsuccessfulLoginInvalidCredentialsReason);
                await DisplayDialogAndLogOutAsync(AppResources.LoginErrorTitle, AppResources.BiometricAuthenticationInvalidCredentials);
            }
            catch (OAuthException exception)
            {
                // The exception's connectivity flag decides whether the user sees the connectivity
                // dialog or the service-unavailable dialog, and which reason is logged.
                if (exception.IsConnectivityIssue)
                {
                    LogUnsuccessfulLoginAction(UnsuccessfulLoginInvalidConnectivityReason);
                    await DisplayDialogAndLogOutAsync(AppResources.ConnectivityErrorTitle, AppResources.ConnectivityErrorMessage);
                }
                else
                {
                    LogUnsuccessfulLoginAction(UnsuccessfulLoginServiceUnavailableReason);
                    await DisplayDialogAndLogOutAsync(AppResources.ServiceUnavailableTitle, AppResources.ServiceUnavailableMessage);
                }
            }
        }

        /// <summary>
        /// Logout waits until the dialog returns. The dialog offers only a Cancel button, because
        /// the affirmative text is null.
        /// </summary>
        private async Task DisplayDialogAndLogOutAsync(String title, String message)
        {
            await DialogService.ShowMessage(
                title: title,
                message: message,
                affirmativeButtonText: null,
                negativeButtonText: AppResources.Cancel);

            CancelUnauthorizedRequestsAndLogOut();
        }

        /// <summary>
        /// Requests are cancelled first, then the user is logged out, and listeners hear the
        /// logged-out event last.
        /// </summary>
        private void CancelUnauthorizedRequestsAndLogOut()
        {
            _apiClient.CancelUnauthorizedRequests();
            _userService.LogOut(removeUpNextFreq: true);
            _loggedOutSource.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Successful logins carry only the login type and no reason.
        /// </summary>
        private void LogSuccessfulLoginAction()
        {
            var eventData = new System.Collections.Generic.Dictionary<string, string>
            {
                { "Login_type", LoginType() }
            };

            _analyticsLogger.LogAction(SuccessfulLoginStatus, eventData);
        }
        
        /// <summary>
        /// Each failure is logged with its reason string and the same Login_type value used for
        /// successes.
        /// </summary>
        private void LogUnsuccessfulLoginAction(string reason)
        {
            var eventData = new System.Collections.Generic.Dictionary<string, string>
            {
                { "reason", reason },
                { "Login_type", LoginType() }
            };

            _analyticsLogger.LogAction(UnsuccessfulLoginStatus, eventData);
        }

        /// <summary>
        /// AtLeastOne is reported as "Touch", like fingerprint. Any value not listed, including no
        /// biometric type, gives "None".
        /// </summary>
        private string LoginType()
        {
            switch (_biometricEnrollmentUiInfo.AuthenticationType)
            {
                case BiometricEnrollmentViewModel.AuthenticationType.FingerprintRecognition:
                    return "Touch";
                case BiometricEnrollmentViewModel.AuthenticationType.FaceRecognition:
                    return "Face";
                case BiometricEnrollmentViewModel.AuthenticationType.AtLeastOne:
                    return "Touch";
                default:
                    return "None";
            }
        }
    }
}
