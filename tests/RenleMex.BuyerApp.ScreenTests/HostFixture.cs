using System.Diagnostics;
using Android.Host;
using Android.OS;
using BuyerBackend;
using RenleMex.BuyerApp.Core;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    [CollectionDefinition(Name)]
    public class ScreenCollection : ICollectionFixture<HostFixture>
    {
        public const string Name = "Screens";
    }

    /// <summary>
    /// The app as a user meets it: the backend stand-in on loopback (its sale clock stepped by the tests)
    /// and the app started from its manifest on the stand-in Android host, driven through its screens.
    /// </summary>
    public class HostFixture : IAsyncLifetime
    {
        public const string PublicUser = "public@buyer.example";
        public const string PublicUserPassword = "Public-User-1";

        private IDisposable _backendLock;

        public BackendServer Backend { get; private set; }
        public AndroidHost Host { get; } = new AndroidHost();

        public async Task InitializeAsync()
        {
            (Backend, _backendLock) = await TestBackend.StartAsync();
            Host.Start();
        }

        public async Task DisposeAsync()
        {
            Host.Send("quit");
            await Backend.DisposeAsync();
            _backendLock.Dispose();
        }

        public BuyerBackend.State.User User(string email = TestBackend.Trader) => Backend.UnderLock(s => s.Users.Single(u => u.Email == email));

        public string Send(string command) => Host.Send(command);

        public string Screen() => Host.Screen();

        /// <summary>Asserts that the screen shows the text; fails with the screen.</summary>
        public static string Shows(string screen, string text)
        {
            Assert.True(screen.Contains(text), $"The screen does not show {text}:\n{screen}");
            return screen;
        }

        /// <summary>Runs the main thread until the screen shows the text; fails with the screen if it does not within the time.</summary>
        public string WaitFor(string text, int seconds = 20)
        {
            var end = Stopwatch.StartNew();
            Host.RunUntil(() => Host.Screen().Contains(text) || end.Elapsed.TotalSeconds > seconds);
            var screen = Host.Screen();
            Assert.True(screen.Contains(text), $"The screen did not show {text}:\n{screen}");
            return screen;
        }

        /// <summary>Does the work on the app's main thread, as the system would, and lets the app settle.</summary>
        public string OnMainThread(Action action)
        {
            new Handler(Looper.MainLooper).Post(action);
            Host.Settle();
            return Host.Screen();
        }

        /// <summary>
        /// The launcher state: the app's screens closed and the app started again from its launcher icon,
        /// signed out unless <paramref name="signedIn"/> keeps the session of the test before.
        /// </summary>
        public string Launch(bool signedIn = false)
        {
            if (!signedIn)
                OnMainThread(() =>
                {
                    var users = DependencyLocator.Current.UserService;
                    if (users.IsUserLoggedIn)
                        users.LogOut(false);
                });
            return Send("launch");
        }

        /// <summary>Signs in through the login screen's fields and button as a user would; returns the screen after it.</summary>
        public string SignIn(string user = TestBackend.Trader, string password = TestBackend.TraderPassword)
        {
            Launch();
            Send($"type login_email_edit_text {user}");
            Send($"type login_password_edit_text {password}");
            return Send("tap login_button");
        }

        /// <summary>Signs the trade buyer in and passes the offers made once (biometric login, the tour) by, to the home screen.</summary>
        public string SignInHome()
        {
            var screen = SignIn();
            if (screen.Contains("biometric_enrollment_skip_button"))
                screen = Send("tap biometric_enrollment_skip_button");
            if (screen.Contains("onboarding_skip_button"))
                screen = Send("tap onboarding_skip_button");
            return screen;
        }

        /// <summary>Signs in and opens the vehicle's page: its registration typed in the Search tab's field and the keyboard's search key pressed.</summary>
        public string OpenVehicle(string vrm)
        {
            SignInHome();
            Send("menu action_search");
            Send($"type search_vehicle_edit_text {vrm}");
            Send("key search_vehicle_edit_text search");
            return WaitFor($"vehicle_details_reg_num_text TextView \"{vrm}\"");
        }

        /// <summary>Signs in and opens the account hub's tile with that title; returns the screen once it shows the text.</summary>
        public string OpenTile(string title, string shown)
        {
            SignInHome();
            Send("menu raltemex");
            var tiles = Touch.Values(WaitFor($"RalteMexDashboardUiTitle TextView \"{title}\""), "RalteMexDashboardUiTitle");
            Send($"tap RalteMexDashboardTileCardView {tiles.IndexOf(title)}");
            return WaitFor(shown);
        }
    }
}
