using System.Reflection;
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

        /// <summary>A screen: its callbacks go to fixture.Calls, its answers come from fixture.Answers.</summary>
        private T Screen<T>()
        {
            var screen = DispatchProxy.Create<T, AppFixture.HostDouble>();
            ((AppFixture.HostDouble)(object)screen).Fixture = _fixture;
            return screen;
        }

        private int Mark()
        {
            lock (_fixture.Calls)
                return _fixture.Calls.Count;
        }

        private List<object[]> Since(int mark, string member)
        {
            lock (_fixture.Calls)
                return _fixture.Calls.Skip(mark).Where(c => c.Member == member).Select(c => c.Args).ToList();
        }

        private LoginViewModel LoginScreen(string email, string password)
        {
            var login = _fixture.Locator.CreateLoginViewModel();
            login.NavigationService = Screen<LoginViewModel.INavigationService>();
            login.EmailAddress = email;
            login.Password = password;
            return login;
        }

        private void Start()
        {
            var splash = _fixture.Locator.CreateSplashViewModel();
            splash.NavigationService = Screen<SplashViewModel.INavigationService>();
            splash.ViewDidAppear();
        }

        [Fact]
        public async Task SignIn_TradeBuyerGoesHomeAndStaysSignedIn_NonTradeAndWrongPasswordDoNot()
        {
            var mark = Mark();
            var login = LoginScreen(AppFixture.Trader, "");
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

            login.EmailAddress = AppFixture.PublicUser;
            login.Password = AppFixture.PublicUserPassword;
            await login.LoginAsync();
            Assert.Single(Since(mark, "NavigateToNoTradeView"));
            Assert.Empty(Since(mark, "NavigateHome"));

            login.EmailAddress = AppFixture.Trader;
            login.Password = AppFixture.TraderPassword;
            await login.LoginAsync();
            Assert.Null(login.ErrorMessage);
            Assert.Single(Since(mark, "NavigateHome"));
            var trader = Trader;
            Assert.Equal((trader.Name, trader.Company, trader.CasNumber), (Users.User.UserName, Users.User.CompanyName, Users.User.CasNumber));
            Assert.Contains(Read(s => s.Registrations.ToList()), r => r.User == trader && r.Token == DeviceToken);

            Start();
            Assert.Equal(2, Since(mark, "NavigateHome").Count);
        }

        [Fact]
        public async Task SignOut_AfterConfirming_EndsTheSessionAndUnregistersTheDevice()
        {
            await _fixture.SignInAsync();
            var mark = Mark();
            var account = _fixture.Locator.CreateRalteMexViewModel();
            account.NavigationService = Screen<RalteMexViewModel.INavigationService>();

            account.SignOutCommand.Execute(null);

            Assert.Equal(AppResources.LogOutConfirmationTitle, Assert.Single(Since(mark, "ShowMessage"))[0]);
            Assert.Single(Since(mark, "NavigateToSplashScreen"));
            Assert.False(Users.IsUserLoggedIn);
            await Jobs.Screen.Until(() => Read(s => s.Registrations.All(r => r.Token != DeviceToken)), "the device unregistered");
            Start();
            Assert.Single(Since(mark, "NavigateToLogIn"));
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
                var mark = Mark();
                tokens.Token = new OAuthToken { Type = "Bearer", Value = "expired" };

                var deletion = Users.GetAccountDeletionStatus();
                var terms = _fixture.Resolve<ITermsAndConditionsService>().FetchTermsAndConditionsStatusAsync();
                await Task.WhenAll(deletion, terms).WaitAsync(TimeSpan.FromSeconds(10));

                Assert.Equal(AppFixture.Trader, Assert.Single(Since(mark, "GetPasswordAsync"))[0]);
                // The event is raised after the held requests are replayed, so it may come just after they finish.
                await Jobs.Screen.Until(() => renewed == 1, "the renewal event");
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
            var mark = Mark();
            try
            {
                var picker = _fixture.Locator.CreateNotificationUpNextFrequencyViewModel();
                picker.Listener = Screen<NotificationUpNextFrequencyViewModel.ISelectionChangedListener>();
                var fifteen = picker.FrequencyOptions.Single(o => o.FrequencyOptionValue == 15);
                picker.ItemTappedCommand.Execute(fifteen);
                await Jobs.Screen.Until(() => Since(mark, "OnSelectionChangeSuccessful").Count == 1, "the picker's success");
                Assert.True(fifteen.IsSelected);
                Assert.Equal(new[] { 15 }, Preferences());

                var settings = _fixture.Locator.CreateNotificationSettingsViewModel();
                settings.NavigationService = Screen<NotificationSettingsViewModel.INavigationService>();
                settings.ViewWillAppear();
                Assert.Equal(AppResources.FifteenLotsAwayTitle, settings.NotificationOptionDisplayValue);
                Assert.True(settings.HasEnabledInAppNotifications);

                settings.HasEnabledNotificationsCommand.Execute(null);
                await Jobs.Screen.Until(() => Since(mark, "OnSelectionChangeSuccessful").Count == 2, "notifications off");
                Assert.False(settings.HasEnabledInAppNotifications);
                Assert.Null(Preferences());

                settings.HasEnabledNotificationsCommand.Execute(null);
                await Jobs.Screen.Until(() => Since(mark, "OnSelectionChangeSuccessful").Count == 3, "notifications on");
                Assert.Equal(new[] { 15 }, Preferences());
                Assert.Empty(Since(mark, "OnSelectionChangeFailed"));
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
                var mark = Mark();
                var screen = _fixture.Locator.CreateDeleteAccountViewModel();
                screen.MessageHandler = Screen<DeleteAccountViewModel.IMessageHandler>();
                screen.ViewWillAppear();
                await Jobs.Screen.Until(() => screen.ViewState.HasContent, "the deletion status");
                Assert.Equal(AppResources.DeleteAccountInfoBeforeRequest, screen.Info);

                screen.RequestDeletionCommand.Execute(null);
                await Jobs.Screen.Until(() => !screen.DeletionNotRequested && screen.ViewState.HasContent, "the deletion request");
                Assert.Equal(AppResources.DeleteAccountConfirmationTitle, Assert.Single(Since(mark, "ShowMessage"))[0]);
                Assert.Equal(AppResources.DeleteAccountInfoAfterRequest, screen.Info);
                Assert.False(screen.RequestDeletionCommand.CanExecute(null));
                Assert.True(Read(_ => trader.DeletionRequested));

                var again = _fixture.Locator.CreateDeleteAccountViewModel();
                again.ViewWillAppear();
                await Jobs.Screen.Until(() => again.ViewState.HasContent, "the deletion status again");
                Assert.Equal(AppResources.DeleteAccountButtonAfterRequest, again.RequestDeletionButtonText);
                Assert.Empty(Since(mark, "ShowError"));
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
                var mark = Mark();
                var terms = _fixture.Locator.CreateTermsAndConditionsViewModel();
                terms.Input = new TermsAndConditionsViewInput(status.Link);
                terms.NavigationService = Screen<TermsAndConditionsViewModel.INavigationService>();

                terms.ViewTermsCommand.Execute(null);
                terms.AcceptTermsCommand.Execute(null);

                Assert.Equal(status.Link, Assert.Single(Since(mark, "NavigateToTermsAndConditionsWebPage"))[0]);
                await Jobs.Screen.Until(() => Since(mark, "OnTermsAndConditionsSuccessfullyAccepted").Count == 1, "the acceptance");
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
            var mark = Mark();
            List<VersionAcknowledgementInput> Prompts(bool mandatory) =>
                Since(mark, "ShowDialog").Select(a => (VersionAcknowledgementInput)a[0]).Where(i => i.IsMandatory == mandatory).ToList();
            try
            {
                _fixture.Answers["get_VersionCode"] = latest.Code - 1;
                var home = _fixture.Locator.CreateHomeViewModel(new HomeViewModel.Input());
                home.NavigationService = Screen<HomeViewModel.INavigationService>();
                home.ViewDidAppear();
                await Jobs.Screen.Until(() => Prompts(false).Count == 1, "the optional prompt");
                Assert.Equal(latest.Name, Prompts(false)[0].VersionName);
                home.CheckApplicationVersion();
                await Task.Delay(300);
                Assert.Single(Prompts(false));

                _fixture.Answers["get_VersionCode"] = Read(s => s.MinimumVersions["android"]) - 1;
                home.CheckApplicationVersion();
                await Jobs.Screen.Until(() => Prompts(true).Count > 0, "the mandatory prompt");
                var prompt = _fixture.Locator.CreateVersionAcknowledgementViewModel();
                prompt.Input = Prompts(true)[0];
                prompt.NavigationService = Screen<IVersionAcknowledgementNavigationService>();
                Assert.Equal(AppResources.VersionAcknowledgementMandatoryTitle, prompt.Title);
                Assert.Equal(string.Format(AppResources.VersionAcknowledgementMandatorySubtitle, latest.Name), prompt.Subtitle);
                prompt.UpdateCommand.Execute(null);
                Assert.Single(Since(mark, "NavigateToStore"));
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
                var mark = Mark();
                await LoginScreen(AppFixture.Trader, AppFixture.TraderPassword).LoginAsync();
                var offer = Assert.Single(Since(mark, "NavigateToBiometricEnrollment"));
                Assert.Empty(Since(mark, "NavigateHome"));
                var enrolment = _fixture.Locator.CreateBiometricEnrollmentViewModel();
                enrolment.Input = new BiometricEnrollmentViewModel.BiometricEnrollmentInput((string)offer[0], (string)offer[1], (Dictionary<string, string>)offer[2]);
                enrolment.NavigationService = Screen<BiometricEnrollmentViewModel.INavigationService>();
                await enrolment.ConfirmSelected();
                Assert.Equal(new object[] { AppFixture.Trader, AppFixture.TraderPassword }, Assert.Single(Since(mark, "SetPasswordAsync")));
                Assert.Equal(AppFixture.Trader, Users.User.LoginEmail);
                Assert.Single(Since(mark, "NavigateHome"));

                var home = _fixture.Locator.CreateHomeViewModel(new HomeViewModel.Input());
                home.NavigationService = Screen<HomeViewModel.INavigationService>();
                home.ViewDidAppear();
                Assert.Single(Since(mark, "NavigateToOnboardingScreen"));
                var tour = _fixture.Locator.CreateOnboardingViewModel();
                tour.NavigationService = Screen<OnboardingViewModel.INavigationService>();
                tour.ViewWillAppear();
                Assert.True(tour.SkipCommand.CanExecute(null) && !tour.ConfirmationCommand.CanExecute(null));
                tour.CurrentlyVisiblePage = tour.Pages.Count - 1;
                Assert.True(!tour.SkipCommand.CanExecute(null) && tour.ConfirmationCommand.CanExecute(null));
                tour.ConfirmationCommand.Execute(null);
                Assert.Single(Since(mark, "Dismiss"));
                home.ViewDidAppear();
                Assert.Single(Since(mark, "NavigateToOnboardingScreen"));

                enrolment.SkipCommand.Execute(null);
                await LoginScreen(AppFixture.Trader, AppFixture.TraderPassword).LoginAsync();
                Assert.Single(Since(mark, "NavigateToBiometricEnrollment"));
                Assert.Equal(3, Since(mark, "NavigateHome").Count);
            }
            finally
            {
                _fixture.Answers.Remove("get_HasBiometricAuthentication");
                Users.SkippedBiometricEnrollment = false;
            }
        }
    }
}
