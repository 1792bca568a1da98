/*
 * Manages the signed-in buyer's session: it logs in against OAuth, builds the local user record
 * from token claims, keeps device settings, registers for notifications and logs out. LoginAsync
 * only gathers data into a UserInfoResponse. The caller must pass that result to
 * MarkUserAsLoggedIn before IsUserLoggedIn turns true. The token and user repositories are the
 * shared state that most members read or rewrite. LogOut clears both repositories and then raises
 * LoggedOut to subscribers.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Persistence;

using Plugin.Settings.Abstractions;
using WeakEvent;

namespace RenleMex.BuyerApp.Core.Services
{
    public class UserService: IUserService
    {
        /// <summary>
        /// Claim names looked up in the OAuth user-info claims and in the stored JWT to fill User
        /// fields.
        /// </summary>
        public const string UserNameClaimType = "user_name";
        public const string CompanyNameClaimType = "company_name";
        public const string SsoIdClaimType = "sub";
        public const string CasNumberClaimType = "sourceaccount_id";
        public const string EmailClaimType = "email";
        public const string UpNextNotificationFrequency = "up_next_frequency";

        /// <summary>
        /// Keys under which device-level preferences are kept in ISettings; they survive LogOut
        /// because LogOut never removes them.
        /// </summary>
        private const string HasSeenOnboardingScreenKey = "HasSeenOnboardingScreen";
        private const string SkippedBiometricEnrollmentKey = "SkippedBiometricEnrollmentKey";
        private const string UpNextNotificationLotsAwayKey = "UpNextNotificationLotsAwayKey";
        private const string HasEnbledNotificationsKey = "HasEnabledNotificationsKey";

        private const string EmailActionKey = "Email";
        private const string CardColourActionKey = "CardColour";
        private const string CasAccountActionKey = "CasAccount";
        
        private readonly IApiClient _apiClient;
        private IOAuthClient _oauthClient;
        private IAppConfiguration _appConfiguration;
        private IOAuthTokenRepository _tokenRepository;
        private IUserRepository _userRepository;
        private INotificationDeviceTokenService _notificationDeviceTokenService;
        private IDeviceRegistrationService _deviceRegistrationService;
        private IBiometricAuthenticationService _biometricAuthenticationService;
        private ISettings _settings;
        private ILiveOnlineUserService _liveOnlineUserService;

        /// <summary>
        /// Holds LoggedOut subscribers through the WeakEvent library, so a subscriber that is never
        /// unsubscribed is not kept alive by this service.
        /// </summary>
        WeakEventSource<EventArgs> _loggedOutSource = new WeakEventSource<EventArgs>();

        public UserService(IOAuthClient oauthClient,
                           IAppConfiguration appConfiguration,
                           IOAuthTokenRepository tokenRepository,
                           IUserRepository userRepository,
                           INotificationDeviceTokenService notificationDeviceTokenService,
                           IDeviceRegistrationService deviceRegistrationService,
                           IBiometricAuthenticationService biometricAuthenticationService,
                           ILiveOnlineUserService liveOnlineUserService,
                           ISettings settings,
                           IApiClient apiClient)
        {
            _oauthClient = oauthClient;
            _appConfiguration = appConfiguration;
            _tokenRepository = tokenRepository;
            _userRepository = userRepository;
            _notificationDeviceTokenService = notificationDeviceTokenService;
            _deviceRegistrationService = deviceRegistrationService;
            _biometricAuthenticationService = biometricAuthenticationService;
            _settings = settings;
            _liveOnlineUserService = liveOnlineUserService;
            _apiClient = apiClient;
        }

        public event EventHandler<EventArgs> LoggedOut
        {
            add => _loggedOutSource.Subscribe(value);
            remove => _loggedOutSource.Unsubscribe(value);
        }

        public User User => _userRepository.User;
        /// <summary>
        /// Both a token and a user record must exist; a token alone, as after UpdateSessionToken on
        /// an empty repository, still reads as logged out.
        /// </summary>
        public bool IsUserLoggedIn => _tokenRepository.Token != null && _userRepository.User != null;

        public bool HasSeenOnboardingScreen
        {
            get => _settings.GetValueOrDefault(HasSeenOnboardingScreenKey, false);
            set => _settings.AddOrUpdateValue(HasSeenOnboardingScreenKey, value);
        }

        public bool SkippedBiometricEnrollment 
        {
            get => _settings.GetValueOrDefault(SkippedBiometricEnrollmentKey, false);
            set => _settings.AddOrUpdateValue(SkippedBiometricEnrollmentKey, value);
        }

        public int UpNextNotificationsLotsAway 
        {
            // Falls back to 10 when nothing has been saved yet, and RegisterForNotificationsAsync
            // uses this value when no frequency is passed.
            get => _settings.GetValueOrDefault(UpNextNotificationLotsAwayKey, 10);
            set => _settings.AddOrUpdateValue(UpNextNotificationLotsAwayKey, value);
        }

        public bool HasEnabledNotifications
        {
            // Unlike the other flags, this one defaults to true when unset.
            get => _settings.GetValueOrDefault(HasEnbledNotificationsKey, true);
            set => _settings.AddOrUpdateValue(HasEnbledNotificationsKey, value);
        }

        public async Task<UserInfoResponse> LoginAsync(string emailAddress, string password)
        {
            // The configured scope is sent with the credentials; whatever token comes back is used
            // for every later call in this method.
            var oAuthTokenResponse = await _oauthClient.LoginAsync(emailAddress, password, _appConfiguration.Scope).ConfigureAwait(false);

            // A missing token value is reported to App Center with the whole response attached as
            // JSON, and login then carries on.
            if (oAuthTokenResponse.Token.Value == null)
            {
                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(oAuthTokenResponse);
                var attachments = new[] {
                    Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithText(jsonString, "Json response.txt")
                };
                Microsoft.AppCenter.Crashes.Crashes.TrackError(new NullReferenceException(), null, attachments);
            }

            var oauthUserInfoResponse = await _oauthClient.GetUserInfoAsync(oAuthTokenResponse.Token.Value).ConfigureAwait(false);

            // The token is copied onto the user-info response so that MarkUserAsLoggedIn can later
            // store it from that single object.
            oauthUserInfoResponse.Token = oAuthTokenResponse.Token;

            var userInfo = new UserInfoResponse { OAuthUserInfoResponse = oauthUserInfoResponse };

            try
            {
                // The token is passed explicitly because nothing has been saved to the token
                // repository yet at this point.
                var liveOnlineUserInfo = await _liveOnlineUserService.FetchUserInfoAsync(oAuthTokenResponse.Token);
                userInfo.LiveOnlineUser = liveOnlineUserInfo;
            }
            catch
            {
                //If it fails, we don't want to stop the login.
            }

            // If this fails due to a network failure or some minor internal server error, we still let the user login but don't update the colour.
            try
            {
                // The fresh token is passed in for the same reason; a summary with no customer
                // gives an empty colour rather than null.
                var apiSummaryInfo = await GetApiSummary(oAuthTokenResponse.Token);
                userInfo.CardColour = apiSummaryInfo.Customer?.CardColour ?? string.Empty;
            }
            catch
            {

            }

            // If either optional lookup failed, LiveOnlineUser or CardColour stays null here, and
            // MarkUserAsLoggedIn turns a null colour into an empty string.
            return userInfo;
        }

        public void MarkUserAsLoggedIn(UserInfoResponse userInfo)
        {
            // The token is stored first and the user second, so IsUserLoggedIn only becomes true
            // once the user assignment at the end completes.
            _tokenRepository.Token = userInfo.OAuthUserInfoResponse.Token;

            var user = new User
            {
                AnalyticsId = userInfo.OAuthUserInfoResponse.AnalyticsId,
                AnalyticsRole = userInfo.OAuthUserInfoResponse.AnalyticsRole,
                UserName = userInfo.OAuthUserInfoResponse.Claims.OAuthProperty(UserNameClaimType),
                CompanyName = userInfo.OAuthUserInfoResponse.Claims.OAuthProperty(CompanyNameClaimType),
                SsoId = userInfo.OAuthUserInfoResponse.Claims.OAuthProperty(SsoIdClaimType),
                CasNumber = userInfo.OAuthUserInfoResponse.Claims.OAuthProperty(CasNumberClaimType),
                LoginEmail = userInfo.OAuthUserInfoResponse.Claims.OAuthProperty(EmailClaimType),
                CardColour = userInfo.CardColour ?? string.Empty
            };

            // Stays null when the live online lookup failed during LoginAsync.
            user.LiveOnlineUserPrivilegeRaw = userInfo.LiveOnlineUser?.PrivilegeRaw;

            _userRepository.User = user;
        }

        public void UpdateSessionToken(OAuthToken token)
        {
            _tokenRepository.Token = token;
        }

        public void UpdateEmail(string emailAddress)
        {
            var user = _userRepository.User;

            if (user != null)
            {
                user.LoginEmail = emailAddress;
                // The changed user is assigned back so the update goes through the repository's
                // setter; when no user is stored the email is dropped.
                _userRepository.User = user;
            }
        }

        public void UpdateCardColour(string colour)
        {
            var user = _userRepository.User;

            if (user != null)
            {
                user.CardColour = colour;
                _userRepository.User = user;
            }
        }

        /// <summary>
        /// Re-reads name, company, SSO id and CAS number from the stored JWT, but not the email. A
        /// token must be stored, since its Value is parsed directly. With no user stored the parsed
        /// claims are discarded.
        /// </summary>
        public void UpdateUserInfoWithUserNameAndCompanyName()
        {
            var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(_tokenRepository.Token.Value);

            var userName = token.Claims.OAuthProperty(UserNameClaimType);
            var companyName = token.Claims.OAuthProperty(CompanyNameClaimType);
            var ssoId = token.Claims.OAuthProperty(SsoIdClaimType);
            var casNumber = token.Claims.OAuthProperty(CasNumberClaimType);

            var user = _userRepository.User;

            if (user != null)
            {
                user.UserName = userName;
                user.CompanyName = companyName;
                user.SsoId = ssoId;
                user.CasNumber = casNumber;

                _userRepository.User = user;
            }
        }

        public async Task RegisterForNotificationsAsync(int? upNextFrequency = null)
        {
            try
            {
                // For example, a call with no argument and nothing saved registers with 10, while
                // a call with 5 registers with 5 and leaves the stored setting unchanged.
                var frequency = upNextFrequency ?? UpNextNotificationsLotsAway;
                await _deviceRegistrationService.RegisterAsync(frequency).ConfigureAwait(false);
            }
            catch (ApiResponseException e) when (e.HttpResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                //Do nothing - we don't need to track this error - it's a normal signout flow
            }
            catch (RequestDeviceTokenException ex) when (ex.IsPermissionException)
            {
                //Do nothing - permission to send notifications was declined
            }
            catch (Exception ex)
            {
                // A stack trace of the current call path is captured alongside the exception's own
                // trace and attached to the report.
                var stackTrace = new System.Diagnostics.StackTrace();
                var stackTraceString = stackTrace.ToString();

                var attachments = new[] {
                    Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithText(ex.ToString(), "exceptionMessage.txt"),
                    Microsoft.AppCenter.Crashes.ErrorAttachmentLog.AttachmentWithText(stackTraceString, "additionalStacktrace.txt"),
                };

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, null, attachments);

                // After reporting, the original exception still reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// With no token the request is built with null; LoginAsync passes the new token before it
        /// has been stored.
        /// </summary>
        public async Task<ApiSummary> GetApiSummary(OAuthToken authorizationToken = null, CancellationToken cancellationToken = default)
        {
            var response = await _apiClient.ExecuteAsync(new ApiSummaryRequest(authorizationToken), cancellationToken).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        //When the user is unregistered, we need to remove the users details from our local storage
        //This takes a param, few scenarios that we wanted to handle:
        /*
        1. The user initiate the logout from within the app
        2. The user session is expired
        3. From the admin platform, we disable the user
        */
        //1. removeUpNextFreq: we don't want to remove it, because we want that value saved at least in the client
        //2. removeUpNextFreq: we want to remove because it avoids them to delete &reinstall the app after they re-activate on admin pplatform
        public void LogOut(bool removeUpNextFreq)
        {
            // Notification unregistration always runs. The device unregister and the biometric
            // flag reset run only when removeUpNextFreq is false.
            _notificationDeviceTokenService.UnregisterFromNotifications();
            if (!removeUpNextFreq)
            {
                UnregisterDeviceThroughFireAndForget();
                SkippedBiometricEnrollment = false;
            }
            // This must run before the user is cleared below: the async void method reads User and
            // its LoginEmail synchronously before its first await, so it captures the email while
            // it is still there.
            RemovePasswordThroughFireAndForget();

            _tokenRepository.Token = null;
            _userRepository.User = null;

            // Raised only after the token and user are cleared, so handlers already see
            // IsUserLoggedIn as false.
            _loggedOutSource.Raise(this, new EventArgs());
        }

        public async Task UnregisterDeviceAsync()
        {
            await _deviceRegistrationService.UnregisterAsync();
        }

        public async Task DeleteAccountAsync()
        {
            await _apiClient.ExecuteAsync(new DeleteAccountRequest()).ConfigureAwait(false);
        }

        public async Task<AccountDeletionStatus> GetAccountDeletionStatus()
        {
            var response = await _apiClient.ExecuteAsync(new AccountDeletionStatusRequest()).ConfigureAwait(false);
            return response.DeserializedResponse;
        }

        /// <summary>
        /// Async void, so LogOut does not wait for it; the empty catch keeps a failed unregister
        /// from escaping to the synchronization context.
        /// </summary>
        private async void UnregisterDeviceThroughFireAndForget()
        {
            try
            {
                await UnregisterDeviceAsync();
            }
            catch { }
        }

        /// <summary>
        /// Like the device unregister, every exception is caught here, so a failure in
        /// RemovePasswordAsync is contained.
        /// </summary>
        private async void RemovePasswordThroughFireAndForget()
        {
            try
            {
                // Skipped when no user is stored, since there is no login email to remove a saved
                // password for.
                if (_userRepository.User != null)
                    await _biometricAuthenticationService.RemovePasswordAsync(_userRepository.User.LoginEmail);
            }
            catch { }
        }
    }
}
