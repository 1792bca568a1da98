/*
 * Follows account deletion through the view models. The settings hub offers account management
 * only when the platform double reports iOS, and selecting it navigates there. The delete screen
 * loads the status, confirms through the dialog double and sends the request, which the backend
 * records. A new screen then reads the request back.
 */
using RenleMex.BuyerApp.Core.Device;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>Account deletion, offered on iOS only, so run on Core's view models; the other account jobs run through the screens (RenleMex.BuyerApp.ScreenTests).</summary>
    [Collection(AppCollection.Name)]
    public class AccountJobsTests
    {
        private readonly AppFixture _fixture;

        public AccountJobsTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// True when any hub settings entry is of the account management type.
        /// </summary>
        private static bool OffersAccountManagement(RalteMexViewModel hub) =>
            hub.SettingsEntries.Any(e => e.EntryType == RalteMexSettingsEntryViewModel.Type.AccountManagement);

        [Fact]
        public async Task DeleteAccount_OfferedOnIosOnly_IsRequestedAfterConfirming()
        {
            await _fixture.SignInAsync();
            var trader = _fixture.Backend.UnderLock(s => s.Users.Single(u => u.Email == TestBackend.Trader));
            // The platform answer starts as Android, so a hub built here has no account management
            // entry.
            Assert.False(OffersAccountManagement(_fixture.Locator.CreateRalteMexViewModel()));
            _fixture.Answers["get_Platform"] = Platform.Ios;
            try
            {
                var hub = _fixture.Locator.CreateRalteMexViewModel();
                hub.NavigationService = Screen.Of<RalteMexViewModel.INavigationService>(out var hubScreen);
                hub.SettingsEntries.Single(e => e.EntryType == RalteMexSettingsEntryViewModel.Type.AccountManagement).OnSelected();
                Assert.True(hubScreen.Went("NavigateToAccountManagement"));

                // Marks the call log so that exactly one ShowMessage, the confirmation, is
                // expected after it.
                var mark = _fixture.Mark();
                var screen = _fixture.Locator.CreateDeleteAccountViewModel();
                screen.MessageHandler = Screen.Of<DeleteAccountViewModel.IMessageHandler>(out _);
                screen.ViewWillAppear();
                await Screen.Until(() => screen.ViewState.HasContent, "the deletion status");
                screen.RequestDeletionCommand.Execute(null);
                await Screen.Until(() => !screen.DeletionNotRequested && screen.ViewState.HasContent, "the deletion request");
                // The dialog double answers ShowMessage with true, so the confirmation is accepted
                // and the request goes through.
                Assert.Equal(AppResources.DeleteAccountConfirmationTitle, Assert.Single(_fixture.CallsTo("ShowMessage", mark))[0]);
                Assert.Equal(AppResources.DeleteAccountInfoAfterRequest, screen.Info);
                // Once the deletion is requested, the command can't run again.
                Assert.False(screen.RequestDeletionCommand.CanExecute(null));
                Assert.True(_fixture.Backend.UnderLock(s => trader.DeletionRequested));

                // Opened again, the screen reads the request back from the server.
                var again = _fixture.Locator.CreateDeleteAccountViewModel();
                again.ViewWillAppear();
                await Screen.Until(() => again.ViewState.HasContent, "the deletion status again");
                Assert.Equal(AppResources.DeleteAccountButtonAfterRequest, again.RequestDeletionButtonText);
            }
            finally
            {
                // Resets the platform and the backend flag, so later tests see an Android device
                // and an account with no deletion requested.
                _fixture.Answers["get_Platform"] = Platform.Android;
                _fixture.Backend.UnderLock(s => trader.DeletionRequested = false);
            }
        }
    }
}
