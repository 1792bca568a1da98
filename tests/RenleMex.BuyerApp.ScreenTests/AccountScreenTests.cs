/*
 * Account-level screen tests. Each test drives the app with text commands such as "tap", "menu",
 * "push", "open" and "biometric", then reads the screen dump that comes back as plain text and
 * matches it against values worked out from the backend's in-memory state. The class uses a shared
 * HostFixture, so the backend and the app session carry over from test to test. Tests that change
 * backend settings, such as version entries or the token lifetime, put them back in finally blocks
 * so later tests see the usual values.
 */
using RenleMex.BuyerApp.Core;
using Xunit;
using static RenleMex.BuyerApp.ScreenTests.HostFixture;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Sign in and out, the session, home, the account hub, notifications, versions, links, onboarding.</summary>
    [Collection(ScreenCollection.Name)]
    public class AccountScreenTests
    {
        private readonly HostFixture _app;

        public AccountScreenTests(HostFixture app) => _app = app;

        /// <summary>
        /// Gives the notification preferences of the trader's most recent device registration, or
        /// null when the trader has none. Sign-out and switching notifications off are both checked
        /// as a null result here.
        /// </summary>
        private List<int> Preferences() => _app.Backend.UnderLock(s => s.Registrations.LastOrDefault(r => r.User.Email == TestBackend.Trader)?.Preferences);

        [Fact]
        public void SignIn_TradeBuyer_GoesHomeWithTheDeviceRegistered()
        {
            _app.SignInHome();

            var screen = _app.WaitFor("fragment HomeScreenFragment");
            Shows(screen, "activity HomeActivity");
            // Signing in to home must also leave a device registration on the backend.
            Assert.NotNull(Preferences());
        }

        [Fact]
        public void SignIn_NonTradeAccount_GoesToTheNonBuyerAccountScreen()
        {
            var screen = _app.SignIn(HostFixture.PublicUser, HostFixture.PublicUserPassword);

            Shows(screen, "activity NonBuyerAccountActivity");
        }

        [Fact]
        public void SignIn_WrongPassword_ShowsTheError()
        {
            var screen = _app.SignIn(TestBackend.Trader, "Not-The-Password");

            Shows(screen, "login_error_text_view TextView \"Your email address or password is incorrect.\"");
            Assert.DoesNotContain("activity HomeActivity", screen);
        }

        [Fact]
        public void StaySignedIn_RelaunchGoesHome_SignOutGoesToLogin()
        {
            _app.SignInHome();

            // Relaunching as signed in goes straight to home. After sign-out, the same launch
            // falls back to the login screen.
            _app.Launch(signedIn: true);
            _app.WaitFor("fragment HomeScreenFragment");
            _app.Send("menu raltemex");
            // Sign-out asks for confirmation first. button1 is the dialog's positive button, and
            // only tapping it signs out.
            var dialog = _app.Send("tap signOutButton");
            Shows(dialog, "button1");
            _app.Send("tap button1");

            Shows(_app.WaitFor("login_button"), "activity LoginActivity");
            // Signing out removes the trader's device registration, so Preferences() returns null.
            Assert.Null(Preferences());
            Shows(_app.Launch(signedIn: true), "activity LoginActivity");
        }

        [Fact]
        public void HomeDashboard_ShowsSavedSearchesAndTrackedVehicles_AndCountsTheCars()
        {
            _app.SignInHome();

            var screen = _app.WaitFor("savedSearchLabel");
            foreach (var search in _app.Backend.UnderLock(s => _app.User().SavedSearches.Select(x => x.Name).ToList()))
                Shows(screen, $"savedSearchLabel TextView \"{search}\"");
            var tracked = _app.Backend.UnderLock(s => _app.User().Tracked.Keys.ToList());
            Assert.Contains(tracked, vrm => screen.Contains($"trackedVehicleRegistrationNumberTextView TextView \"{vrm}\""));
            // The button's count covers only cars that IsOpen accepts: lots that are still
            // available in sales that have not ended.
            Shows(screen, $"home_screen_search_button MaterialButton \"Search {_app.Backend.UnderLock(s => s.Lots.Count(l => l.VehicleType == "Car" && BuyerBackend.State.BackendState.IsOpen(l)))} cars\"");
            // The recommended section is the slice of the dump between the recommended list and
            // the tracked-vehicles title. Splitting on the registration label gives one more part
            // than there are labels: six cars give seven parts.
            var recommended = screen.Split("home_screen_tracked_vehicles_section_title")[0].Split("home_screen_recommended_vehicles_recyclerview")[1];
            Assert.Equal(6, recommended.Split("trackedVehicleRegistrationNumberTextView").Length - 1);
            // Recommendations never repeat a vehicle the user already tracks.
            Assert.DoesNotContain(tracked, vrm => recommended.Contains($"\"{vrm}\""));
        }

        [Fact]
        public void AccountHub_ShowsTheUserAndTheCountsOfTheAccount()
        {
            _app.SignInHome();

            var screen = _app.Send("menu raltemex");
            var user = _app.User();
            Shows(screen, $"userNameTextView TextView \"{user.Name}\"");
            Shows(screen, $"companyNameTextView TextView \"{user.Company}\"");
            // Finds the one dump row whose title matches. Single throws when no row or more than
            // one row has that title, so each tile title must be unique on the screen.
            string Tile(string title) => screen.Split("row ").Single(r => r.Contains($"RalteMexDashboardUiTitle TextView \"{title}\""));
            Shows(Tile("Tracked"), $"RalteMexDashboardTileCount TextView \"{_app.Backend.UnderLock(s => user.Tracked.Count)}\"");
            // Only unpaid vehicle invoices count towards the Purchases subtitle. Unpaid sundry
            // invoices appear on their own tile.
            var unpaid = _app.Backend.UnderLock(s => s.Invoices.Count(i => i.User == user && i.Type == "vehicle" && !i.Paid));
            Shows(Tile("Purchases"), $"RalteMexDashboardUiSubtitle TextView \"{unpaid} invoices to pay\"");
            Shows(Tile("Purchases"), $"RalteMexDashboardTileCount TextView \"{_app.Backend.UnderLock(s => s.Purchases.Count(p => p.User == user))}\"");
            // A claim counts while it still has a group that is not completed, because
            // Claim.CompletionStatus is "completed" only when every group is.
            Shows(Tile("Claims"), $"RalteMexDashboardTileCount TextView \"{_app.Backend.UnderLock(s => s.Claims.Count(c => c.Purchase.User == user && c.CompletionStatus != "completed"))}\"");
            Shows(Tile("Sundry invoices"), $"\"To pay: {_app.Backend.UnderLock(s => s.Invoices.Count(i => i.User == user && i.Type == "sundry" && !i.Paid))}\"");
        }

        [Fact]
        public void NotificationSettings_FrequencyAndSwitch_ChangeTheDeviceRegistration()
        {
            _app.SignInHome();
            _app.Send("menu raltemex");
            _app.Send("tap RalteMexSettingsEntryParentLayout 0");

            var picker = _app.Send("tap tracked_lots_setting");
            Assert.True(picker.Contains("15 lots away"), picker);
            // Option index 2 is the "15 lots away" entry that the picker check above found.
            // Choosing it sends [15] to the registration.
            _app.Send("tap NotificationFrequencyOptionTitle 2");
            Assert.Equal(new[] { 15 }, Preferences());
            _app.Send("back");
            Shows(_app.Screen(), "tracked_lots_selected_option TextView \"15 lots away\"");
            _app.Send("tap allow_notifications_switch");
            // Switching notifications off clears the registration's preferences. Switching them
            // back on restores the 15 chosen earlier, so the frequency survives the toggle.
            Assert.Null(Preferences());
            _app.Send("tap allow_notifications_switch");
            Assert.Equal(new[] { 15 }, Preferences());

            // The help sheet explains the notifications, a bullet a row.
            Assert.Equal(3, Touch.Values(_app.Send("tap notifications_learn_more_button_text"), "understanding_notifications_bullet_text_view").Count);
        }

        [Fact]
        public void VersionAcknowledgement_ANewerVersion_IsOffered_BelowTheMinimum_IsDemanded()
        {
            // Saves the android entries so the finally block can restore them for later tests.
            var latest = _app.Backend.UnderLock(s => s.LatestVersions["android"]);
            var minimum = _app.Backend.UnderLock(s => s.MinimumVersions["android"]);
            try
            {
                // Codes follow major * 10000 + minor * 100 + patch, so 2.0.0 is 20000. That is
                // above the app's 1.0.0 (10000), so an update is offered.
                _app.Backend.UnderLock(s => s.LatestVersions["android"] = (20000, "2.0.0", "New look."));
                _app.SignInHome();
                Shows(_app.WaitFor("VersionAcknowledgementActivity"), "version_acknowledgement_title_text_view TextView \"Update available\"");
                Shows(_app.Screen(), "2.0.0");

                // With the minimum now also at 20000, the app's 10000 falls below it, and the same
                // screen demands the update instead of offering it.
                _app.Backend.UnderLock(s => s.MinimumVersions["android"] = 20000);
                _app.Launch(signedIn: true);
                Shows(_app.WaitFor("VersionAcknowledgementActivity"), "version_acknowledgement_title_text_view TextView \"Update required\"");
            }
            finally
            {
                _app.Backend.UnderLock(s => s.LatestVersions["android"] = latest);
                _app.Backend.UnderLock(s => s.MinimumVersions["android"] = minimum);
            }
        }

        [Fact]
        public void DeepLink_ASavedSearchLink_OpensItsResults()
        {
            _app.SignInHome();

            // The link points at the local backend's address. Its make=Ford query should open
            // results for that make.
            _app.Send("open http://127.0.0.1:5080/deeplink/search?make=Ford");

            // The expected count covers only Ford lots that are still open, matching what the
            // search returns.
            var fords = _app.Backend.UnderLock(s => s.Lots.Count(l => l.Make == "Ford" && BuyerBackend.State.BackendState.IsOpen(l)));
            Shows(_app.WaitFor($"results_count_header_left_label TextView \"{fords} vehicles found\""), "fragment SearchResultsFragment");
        }

        [Fact]
        public void NotificationTap_AnUpNextPush_OpensUpNext()
        {
            _app.SignInHome();

            // The first push, for a lot 3 away, is posted as notification 0 with its title and
            // body joined.
            var pushed = _app.Send("push title=\"Lot coming up\" body=\"Your tracked lot is 3 lots away\" lotsAway=3 source=salestartupdate");
            Shows(pushed, "notification 0 \"Lot coming up: Your tracked lot is 3 lots away\"");
            _app.Send("push title=Far body=\"Still 30 lots away\" lotsAway=30 source=salestartupdate");
            // Tapping notification 0 must open the Up next tab. The screen must not carry the text
            // of the second, 30-lots-away push.
            var screen = _app.Send("notification 0");

            Shows(screen, "action_up_next TextView \"Up next\" selected");
            Assert.DoesNotContain("Still 30 lots away", screen);
        }

        [Fact]
        public void OnboardingAndBiometricEnrolment_OfferedAfterSignIn_ThenHome()
        {
            var users = DependencyLocator.Current.UserService;
            // Clearing both flags makes sign-in offer biometric enrolment first and the onboarding
            // tour after it.
            users.HasSeenOnboardingScreen = false;
            users.SkippedBiometricEnrollment = false;

            var offer = _app.SignIn();
            Shows(offer, "activity BiometricEnrollmentActivity");
            var tour = _app.Send("tap biometric_enrollment_confirm_button");
            Shows(tour, "activity OnboardingActivity");
            _app.Send("tap onboarding_skip_button");

            Shows(_app.WaitFor("HomeScreenFragment"), "fragment HomeScreenFragment");
        }

        [Fact]
        public void SessionExpired_SignsInAgainWithTheEnrolledPassword()
        {
            ExpireTheSessionOfAnEnrolledBuyer();
            // Passing the biometric prompt signs in again with the password stored at enrolment,
            // and the app lands on home without the login screen.
            var screen = _app.Send("biometric pass");

            Shows(screen, "activity HomeActivity");
            Shows(_app.WaitFor("RalteMexDashboardTileCount"), $"userNameTextView TextView \"{_app.User().Name}\"");
        }

        /// <summary>Cancelling the prompt signs out as cancelled, and the key pair stays.</summary>
        [Fact]
        public void SessionExpired_PromptCancelled_SignsOutAsCancelled()
        {
            ExpireTheSessionOfAnEnrolledBuyer();
            // Captures Trace output only while the prompt is cancelled, so the log holds just that
            // step's tracking.
            var log = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(log);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                Shows(_app.Send("biometric cancel"), "activity LoginActivity");
            }
            finally
            {
                // The listener is removed even when the check fails, so it does not go on
                // collecting output from later tests.
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }

            Assert.Matches("TrackAction UnsuccessfulLogin .*reason=Canceled", log.ToString());
            // Cancelling does not remove the enrolment: the key pair's certificate is still in
            // AndroidKeyStore under its alias.
            Assert.NotNull(Java.Security.KeyStore.GetInstance("AndroidKeyStore").GetCertificate("OBROVIOBuyerAppBiometricKeyPairAlias"));
        }

        /// <summary>
        /// Leaves the app on the biometric prompt for an enrolled trader whose session has run out.
        /// Both callers then answer that prompt.
        /// </summary>
        private void ExpireTheSessionOfAnEnrolledBuyer()
        {
            var users = DependencyLocator.Current.UserService;
            // Not skipping enrolment makes sign-in show the enrolment offer, and having seen
            // onboarding skips the tour. The confirm tap then enrols the trader.
            users.SkippedBiometricEnrollment = false;
            users.HasSeenOnboardingScreen = true;
            Shows(_app.SignIn(), "activity BiometricEnrollmentActivity");
            _app.Send("tap biometric_enrollment_confirm_button");

            // The session runs out: with no lifetime left the backend answers the app's token with 401.
            var lifetime = _app.Backend.UnderLock(s => s.Options.TokenLifetimeSeconds);
            _app.Backend.UnderLock(s => s.Options.TokenLifetimeSeconds = 0);
            try
            {
                // Opening the account menu makes the app call the backend with its now-refused
                // token, which brings up the biometric prompt.
                _app.Send("menu raltemex");
                _app.WaitFor("biometric prompt showing");
            }
            finally
            {
                // The lifetime is restored before the prompt is answered, so the sign-in that
                // follows does not run under a zero lifetime. Later tests also keep their normal
                // sessions.
                _app.Backend.UnderLock(s => s.Options.TokenLifetimeSeconds = lifetime);
            }
        }
    }
}
