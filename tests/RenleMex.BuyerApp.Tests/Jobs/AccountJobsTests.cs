using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;
using BackendUser = BuyerBackend.State.User;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>Sign in and out, session renewal, notifications, account deletion, terms, version prompts, onboarding.</summary>
    [Collection(AppCollection.Name)]
    public class AccountJobsTests
    {
        private const string DeviceToken = "fcm-test-device";
        private readonly AppFixture _fixture;

        public AccountJobsTests(AppFixture fixture) => _fixture = fixture;

        private IUserService Users => _fixture.Locator.UserService;

        private BackendUser Trader => Read(s => s.Users.Single(u => u.Email == AppFixture.Trader));

        private T Read<T>(Func<BuyerBackend.State.BackendState, T> read)
        {
            lock (_fixture.Backend.State.Sync)
                return read(_fixture.Backend.State);
        }

        private LoginViewModel LoginScreen(string email, string password, out Screen screen)
        {
            var login = _fixture.Locator.CreateLoginViewModel();
            login.NavigationService = Screen.Of<LoginViewModel.INavigationService>(out screen);
            login.EmailAddress = email;
            login.Password = password;
            return login;
        }

        /// <summary>The app's start: the splash screen goes on to home or to the login screen.</summary>
        private Screen Start()
        {
            var splash = _fixture.Locator.CreateSplashViewModel();
            splash.NavigationService = Screen.Of<SplashViewModel.INavigationService>(out var screen);
            splash.ViewDidAppear();
            return screen;
        }

        [Fact]
        public async Task SignIn_TradeBuyerGoesHome_AndStaysSignedIn()
        {
            var login = LoginScreen(AppFixture.Trader, AppFixture.TraderPassword, out var screen);
            await login.LoginAsync();

            Assert.Null(login.ErrorMessage);
            Assert.Equal("NavigateHome", Assert.Single(screen.Calls).Member);
            var trader = Trader;
            Assert.Equal((trader.Name, trader.Company, trader.CasNumber), (Users.User.UserName, Users.User.CompanyName, Users.User.CasNumber));
            Assert.Contains(Read(s => s.Registrations.ToList()), r => r.User == trader && r.Token == DeviceToken);
            Assert.True(Start().Went("NavigateHome"));
        }

        [Fact]
        public async Task SignIn_WithAWrongPassword_IsToldTheCredentialsAreInvalid()
        {
            var login = LoginScreen(AppFixture.Trader, "", out var screen);
            Assert.False(login.LoginEnabled);
            login.Password = "Not-The-Password";
            // Were the refusal told as an outage, its retry dialog would be cancelled, not looped.
            _fixture.Answers["ShowMessage"] = false;
            try
            {
                await login.LoginAsync();
            }
            finally
            {
                _fixture.Answers["ShowMessage"] = true;
            }

            Assert.Equal(AppResources.InvalidCredentialsErrorMessage, login.ErrorMessage);
            Assert.Empty(screen.Calls);
        }

        [Fact]
        public async Task SignIn_OfANonTradeAccount_GoesToTheNoTradeScreen()
        {
            var login = LoginScreen(AppFixture.PublicUser, AppFixture.PublicUserPassword, out var screen);
            await login.LoginAsync();

            Assert.Equal("NavigateToNoTradeView", Assert.Single(screen.Calls).Member);
        }

        [Fact]
        public async Task SignOut_AfterConfirming_EndsTheSessionAndUnregistersTheDevice()
        {
            await _fixture.SignInAsync();
            var mark = _fixture.Mark();
            var account = _fixture.Locator.CreateRalteMexViewModel();
            account.NavigationService = Screen.Of<RalteMexViewModel.INavigationService>(out var screen);

            account.SignOutCommand.Execute(null);

            Assert.Equal(AppResources.LogOutConfirmationTitle, Assert.Single(_fixture.CallsTo("ShowMessage", mark))[0]);
            Assert.True(screen.Went("NavigateToSplashScreen"));
            Assert.False(Users.IsUserLoggedIn);
            await Screen.Until(() => Read(s => s.Registrations.All(r => r.Token != DeviceToken)), "the device unregistered");
            Assert.True(Start().Went("NavigateToLogIn"));
        }

        [Fact]
        public async Task SessionExpired_WithStoredPassword_SignsInAgainAndRunsTheRequestsAgain()
        {
            await _fixture.SignInAsync();
            var tokens = _fixture.Resolve<IOAuthTokenRepository>();
            var renewed = 0;
            EventHandler<EventArgs> onRenewed = (s, e) => renewed++;
            _fixture.Locator.SessionReauthenticationService.WeakReauthenticated += onRenewed;
            _fixture.Answers["get_HasBiometricAuthentication"] = true;
            _fixture.Answers["GetPasswordAsync"] = AppFixture.TraderPassword;
            try
            {
                var mark = _fixture.Mark();
                tokens.Token = new OAuthToken { Type = "Bearer", Value = "expired" };

                var deletion = Users.GetAccountDeletionStatus();
                var terms = _fixture.Resolve<ITermsAndConditionsService>().FetchTermsAndConditionsStatusAsync();
                await Task.WhenAll(deletion, terms).WaitAsync(TimeSpan.FromSeconds(10));

                Assert.Equal(AppFixture.Trader, Assert.Single(_fixture.CallsTo("GetPasswordAsync", mark))[0]);
                // The event is raised after the held requests are replayed, so it may come just after they finish.
                await Screen.Until(() => renewed == 1, "the renewal event");
                Assert.NotEqual("expired", tokens.Token.Value);
                Assert.True(Users.IsUserLoggedIn);
                Assert.Equal(Trader.Name, Users.User.UserName);
            }
            finally
            {
                _fixture.Answers.Remove("get_HasBiometricAuthentication");
                _fixture.Answers.Remove("GetPasswordAsync");
                _fixture.Locator.SessionReauthenticationService.WeakReauthenticated -= onRenewed;
            }
        }

        [Fact]
        public async Task NotificationSettings_FrequencyAndToggle_ChangeTheDeviceRegistration()
        {
            await _fixture.SignInAsync();
            List<int> Preferences() => Read(s => s.Registrations.SingleOrDefault(r => r.Token == DeviceToken)?.Preferences);
            Assert.Equal(new[] { Users.UpNextNotificationsLotsAway }, Preferences());
            try
            {
                var picker = _fixture.Locator.CreateNotificationUpNextFrequencyViewModel();
                picker.Listener = Screen.Of<NotificationUpNextFrequencyViewModel.ISelectionChangedListener>(out var pickerScreen);
                var fifteen = picker.FrequencyOptions.Single(o => o.FrequencyOptionValue == 15);
                picker.ItemTappedCommand.Execute(fifteen);
                await Screen.Until(() => pickerScreen.Went("OnSelectionChangeSuccessful"), "the picker's success");
                Assert.True(fifteen.IsSelected);
                Assert.Equal(new[] { 15 }, Preferences());

                var settings = _fixture.Locator.CreateNotificationSettingsViewModel();
                settings.NavigationService = Screen.Of<NotificationSettingsViewModel.INavigationService>(out var screen);
                settings.ViewWillAppear();
                Assert.Equal(AppResources.FifteenLotsAwayTitle, settings.NotificationOptionDisplayValue);
                Assert.True(settings.HasEnabledInAppNotifications);

                settings.HasEnabledNotificationsCommand.Execute(null);
                await Screen.Until(() => screen.Count("OnSelectionChangeSuccessful") == 1, "notifications off");
                Assert.False(settings.HasEnabledInAppNotifications);
                Assert.Null(Preferences());

                settings.HasEnabledNotificationsCommand.Execute(null);
                await Screen.Until(() => screen.Count("OnSelectionChangeSuccessful") == 2, "notifications on");
                Assert.Equal(new[] { 15 }, Preferences());
                Assert.False(pickerScreen.Went("OnSelectionChangeFailed") || screen.Went("OnSelectionChangeFailed"));
            }
            finally
            {
                Users.UpNextNotificationsLotsAway = 10;
                Users.HasEnabledNotifications = true;
            }
        }

        [Fact]
        public async Task DeleteAccount_AfterConfirming_IsRequestedOnce()
        {
            await _fixture.SignInAsync();
            var trader = Trader;
            lock (_fixture.Backend.State.Sync)
                trader.DeletionRequested = false;
            try
            {
                var mark = _fixture.Mark();
                var screen = _fixture.Locator.CreateDeleteAccountViewModel();
                screen.MessageHandler = Screen.Of<DeleteAccountViewModel.IMessageHandler>(out var messages);
                screen.ViewWillAppear();
                await Screen.Until(() => screen.ViewState.HasContent, "the deletion status");
                Assert.Equal(AppResources.DeleteAccountInfoBeforeRequest, screen.Info);

                screen.RequestDeletionCommand.Execute(null);
                await Screen.Until(() => !screen.DeletionNotRequested && screen.ViewState.HasContent, "the deletion request");
                Assert.Equal(AppResources.DeleteAccountConfirmationTitle, Assert.Single(_fixture.CallsTo("ShowMessage", mark))[0]);
                Assert.Equal(AppResources.DeleteAccountInfoAfterRequest, screen.Info);
                Assert.False(screen.RequestDeletionCommand.CanExecute(null));
                Assert.True(Read(_ => trader.DeletionRequested));

                var again = _fixture.Locator.CreateDeleteAccountViewModel();
                again.ViewWillAppear();
                await Screen.Until(() => again.ViewState.HasContent, "the deletion status again");
                Assert.Equal(AppResources.DeleteAccountButtonAfterRequest, again.RequestDeletionButtonText);
                Assert.False(messages.Went("ShowError"));
            }
            finally
            {
                lock (_fixture.Backend.State.Sync)
                    trader.DeletionRequested = false;
            }
        }

        [Fact]
        public async Task TermsAndConditions_ViewThenAccept_NoLongerNeedAccepting()
        {
            await _fixture.SignInAsync();
            var trader = Trader;
            var accepted = Read(_ => trader.TermsAccepted);
            lock (_fixture.Backend.State.Sync)
                trader.TermsAccepted = false;
            try
            {
                var service = _fixture.Resolve<ITermsAndConditionsService>();
                var status = await service.FetchTermsAndConditionsStatusAsync();
                Assert.True(status.NeedAccepting);
                var terms = _fixture.Locator.CreateTermsAndConditionsViewModel();
                terms.Input = new TermsAndConditionsViewInput(status.Link);
                terms.NavigationService = Screen.Of<TermsAndConditionsViewModel.INavigationService>(out var screen);

                terms.ViewTermsCommand.Execute(null);
                terms.AcceptTermsCommand.Execute(null);

                Assert.Equal(status.Link, screen.Arg<string>("NavigateToTermsAndConditionsWebPage"));
                await Screen.Until(() => screen.Went("OnTermsAndConditionsSuccessfullyAccepted"), "the acceptance");
                Assert.False((await service.FetchTermsAndConditionsStatusAsync()).NeedAccepting);
                Assert.True(terms.AcceptTermsCommand.CanExecute(null));
            }
            finally
            {
                lock (_fixture.Backend.State.Sync)
                    trader.TermsAccepted = accepted;
            }
        }

        [Fact]
        public async Task VersionAcknowledgement_OptionalOncePerRelease_MandatoryBelowTheMinimum()
        {
            await _fixture.SignInAsync();
            var latest = Read(s => s.LatestVersions["android"]);
            var mark = _fixture.Mark();
            List<VersionAcknowledgementInput> Prompts(bool mandatory) =>
                _fixture.CallsTo("ShowDialog", mark).Select(a => (VersionAcknowledgementInput)a[0]).Where(i => i.IsMandatory == mandatory).ToList();
            try
            {
                _fixture.Answers["get_VersionCode"] = latest.Code - 1;
                var home = _fixture.Locator.CreateHomeViewModel(new HomeViewModel.Input());
                home.NavigationService = Screen.Of<HomeViewModel.INavigationService>(out _);
                home.ViewDidAppear();
                await Screen.Until(() => Prompts(false).Count == 1, "the optional prompt");
                Assert.Equal(latest.Name, Prompts(false)[0].VersionName);
                var reads = _fixture.CallsTo("get_VersionCode").Count;
                home.CheckApplicationVersion();
                // Having read the version on both branches, the check has passed the optional prompt by.
                await Screen.Until(() => _fixture.CallsTo("get_VersionCode").Count >= reads + 2, "the second check");

                _fixture.Answers["get_VersionCode"] = Read(s => s.MinimumVersions["android"]) - 1;
                home.CheckApplicationVersion();
                await Screen.Until(() => Prompts(true).Count > 0, "the mandatory prompt");
                Assert.Single(Prompts(false));
                var prompt = _fixture.Locator.CreateVersionAcknowledgementViewModel();
                prompt.Input = Prompts(true)[0];
                prompt.NavigationService = Screen.Of<IVersionAcknowledgementNavigationService>(out var promptScreen);
                Assert.Equal(AppResources.VersionAcknowledgementMandatoryTitle, prompt.Title);
                Assert.Equal(string.Format(AppResources.VersionAcknowledgementMandatorySubtitle, latest.Name), prompt.Subtitle);
                prompt.UpdateCommand.Execute(null);
                Assert.True(promptScreen.Went("NavigateToStore"));
            }
            finally
            {
                _fixture.Answers["get_VersionCode"] = 1;
            }
        }

        [Fact]
        public async Task OnboardingAndBiometricEnrolment_OfferedOnce_PasswordStoredForRenewal()
        {
            Users.HasSeenOnboardingScreen = false;
            Users.SkippedBiometricEnrollment = false;
            _fixture.Answers["get_HasBiometricAuthentication"] = true;
            _fixture.Answers["SetPasswordAsync"] = true;
            try
            {
                var mark = _fixture.Mark();
                await LoginScreen(AppFixture.Trader, AppFixture.TraderPassword, out var login).LoginAsync();
                var offer = login.Args("NavigateToBiometricEnrollment");
                Assert.False(login.Went("NavigateHome"));
                var enrolment = _fixture.Locator.CreateBiometricEnrollmentViewModel();
                enrolment.Input = new BiometricEnrollmentViewModel.BiometricEnrollmentInput((string)offer[0], (string)offer[1], (Dictionary<string, string>)offer[2]);
                enrolment.NavigationService = Screen.Of<BiometricEnrollmentViewModel.INavigationService>(out var enrolmentScreen);
                await enrolment.ConfirmSelected();
                Assert.Equal(new object[] { AppFixture.Trader, AppFixture.TraderPassword }, Assert.Single(_fixture.CallsTo("SetPasswordAsync", mark)));
                Assert.Equal(AppFixture.Trader, Users.User.LoginEmail);
                Assert.True(enrolmentScreen.Went("NavigateHome"));

                var home = _fixture.Locator.CreateHomeViewModel(new HomeViewModel.Input());
                home.NavigationService = Screen.Of<HomeViewModel.INavigationService>(out var homeScreen);
                home.ViewDidAppear();
                Assert.True(homeScreen.Went("NavigateToOnboardingScreen"));
                var tour = _fixture.Locator.CreateOnboardingViewModel();
                tour.NavigationService = Screen.Of<OnboardingViewModel.INavigationService>(out var tourScreen);
                tour.ViewWillAppear();
                Assert.True(tour.SkipCommand.CanExecute(null) && !tour.ConfirmationCommand.CanExecute(null));
                tour.CurrentlyVisiblePage = tour.Pages.Count - 1;
                Assert.True(!tour.SkipCommand.CanExecute(null) && tour.ConfirmationCommand.CanExecute(null));
                tour.ConfirmationCommand.Execute(null);
                Assert.True(tourScreen.Went("Dismiss"));
                home.ViewDidAppear();
                Assert.Equal(1, homeScreen.Count("NavigateToOnboardingScreen"));

                enrolment.SkipCommand.Execute(null);
                await LoginScreen(AppFixture.Trader, AppFixture.TraderPassword, out var again).LoginAsync();
                Assert.Equal("NavigateHome", Assert.Single(again.Calls).Member);
            }
            finally
            {
                _fixture.Answers.Remove("get_HasBiometricAuthentication");
                Users.SkippedBiometricEnrollment = false;
            }
        }
    }
}
