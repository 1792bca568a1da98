/*
 * Checks what an authenticated request does when the session has expired and can't be renewed, in
 * three cases: signed in with no stored password, enrolled in biometrics with a stale stored
 * password, and nobody signed in. Host doubles supply the biometric and password answers, and the
 * call log shows which messages were displayed.
 */
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    [Collection(AppCollection.Name)]
    public class SessionReauthenticationServiceTests
    {
        private readonly AppFixture _fixture;

        public SessionReauthenticationServiceTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// An expired session that can't be renewed: the parked request fails and the user is
        /// signed out (told why when the stored password no longer works); with nobody signed in,
        /// the request only fails.
        /// </summary>
        [Theory]
        [InlineData(true, false, null)]
        [InlineData(true, true, "Old-Password-0")]
        [InlineData(false, false, null)]
        public async Task SessionExpired_WithoutAWorkingStoredPassword_FailsTheRequest(bool signedIn, bool enrolled, string? storedPassword)
        {
            var users = _fixture.Locator.UserService;
            var service = _fixture.Locator.SessionReauthenticationService;
            await _fixture.SignInAsync();
            if (!signedIn)
                users.LogOut(true);
            var signedOut = 0;
            EventHandler<EventArgs> onSignedOut = (s, e) => signedOut++;
            service.WeakLoggedOut += onSignedOut;
            // These answers make the biometric double report enrollment or not and return the
            // stored password, which is null when none is stored.
            _fixture.Answers["get_HasBiometricAuthentication"] = enrolled;
            _fixture.Answers["GetPasswordAsync"] = storedPassword;
            try
            {
                // Marks the call log so that only messages shown after this request are checked.
                var mark = _fixture.Mark();
                if (signedIn)
                    _fixture.Resolve<IOAuthTokenRepository>().Token = new OAuthToken { Type = "Bearer", Value = "expired" };

                // The timeout fails the test instead of hanging if the held request is never
                // released.
                await Assert.ThrowsAsync<RequestCanceledDueToNoReauthException>(() => users.GetAccountDeletionStatus().WaitAsync(TimeSpan.FromSeconds(10)));

                // The held request is cancelled just before the sign-out.
                await Screen.Until(() => !users.IsUserLoggedIn && signedOut == (signedIn ? 1 : 0), "the sign-out");
                Assert.Equal(enrolled ? new[] { AppResources.BiometricAuthenticationInvalidCredentials } : new string[0],
                    _fixture.CallsTo("ShowMessage", mark).Select(a => (string)a[1]));
            }
            finally
            {
                // Removed so that later tests in the shared fixture get default answers and no
                // stray handler.
                _fixture.Answers.Remove("get_HasBiometricAuthentication");
                _fixture.Answers.Remove("GetPasswordAsync");
                service.WeakLoggedOut -= onSignedOut;
            }
        }
    }
}
