using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement;
using Xunit;
using BackendUser = BuyerBackend.State.User;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>Account deletion, offered on iOS only, so run on Core's view models; the other account jobs run through the screens (RenleMex.BuyerApp.ScreenTests).</summary>
    [Collection(AppCollection.Name)]
    public class AccountJobsTests
    {
        private readonly AppFixture _fixture;

        public AccountJobsTests(AppFixture fixture) => _fixture = fixture;

        private BackendUser Trader => Read(s => s.Users.Single(u => u.Email == AppFixture.Trader));

        private T Read<T>(Func<BuyerBackend.State.BackendState, T> read)
        {
            lock (_fixture.Backend.State.Sync)
                return read(_fixture.Backend.State);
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
    }
}
