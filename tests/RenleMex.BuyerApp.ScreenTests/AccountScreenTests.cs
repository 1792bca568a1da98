using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Sign in and out, the session, home, the account hub, notifications, terms, versions, links, onboarding.</summary>
    [Collection(ScreenCollection.Name)]
    public class AccountScreenTests
    {
        private readonly HostFixture _app;

        public AccountScreenTests(HostFixture app) => _app = app;

        [Fact]
        public void SignIn_TradeBuyer_SeesTheHomeDashboard()
        {
            _app.SignInHome();

            var screen = _app.WaitFor("savedSearchLabel");
            Assert.Contains("activity HomeActivity", screen);
            Assert.Contains("fragment HomeScreenFragment", screen);
            foreach (var search in _app.Read(s => _app.User().SavedSearches.Select(x => x.Name).ToList()))
                Assert.Contains($"savedSearchLabel TextView \"{search}\"", screen);
            var tracked = _app.Read(s => _app.User().Tracked.Keys.ToList());
            Assert.Contains(tracked, vrm => screen.Contains($"trackedVehicleRegistrationNumberTextView TextView \"{vrm}\""));
        }
    }
}
