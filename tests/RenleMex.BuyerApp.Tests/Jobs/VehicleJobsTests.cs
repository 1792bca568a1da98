using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;
using B = BuyerBackend.State;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>
    /// Vehicle rules (the bid-now rules; the vehicle jobs run through the screens in ScreenTests): each opens the vehicle as a user does, searching its registration, and asserts what
    /// the screens show and what the backend stand-in now holds.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class VehicleJobsTests
    {
        private readonly AppFixture _fixture;
        private readonly IScreens _screens;
        private readonly Screen _log;

        public VehicleJobsTests(AppFixture fixture)
        {
            _fixture = fixture;
            _screens = Screen.Of<IScreens>(out _log);
        }

        /// <summary>Rules of the bid-now input: too high and off-step amounts warn and go nowhere (a too-low one is refused on the screens).</summary>
        [Fact]
        public async Task BidNow_WarnsOfATooHighOrOffStepAmount_WithoutSendingIt()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.BuyNowPence != null, 1);
            var details = await OpenAsync(lot.Vrm);
            var input = details.BuyingOptionsBidInputViewModel;
            var (start, step, buyNow) = (input.Amount, input.Increment, lot.BuyNowPence.Value / 100m);

            foreach (var (amount, warning) in new[]
                     {
                         (buyNow, string.Format(AppResources.BidTooHighWarningText, MoneyAmountFormatter.FormatMoneyAmount(buyNow))),
                         (start + step / 2, string.Format(AppResources.InvalidBidWarningText, MoneyAmountFormatter.FormatMoneyAmount(step), MoneyAmountFormatter.FormatMoneyAmount(start + step))),
                     })
            {
                input.Amount = amount;
                details.BidNowCommand.Execute(null);
                Assert.Equal(warning, details.BuyingOptionsBidWarningText);
                Assert.False(details.BidNowCommand.CanExecute(null));
            }
            Assert.Equal(0, _log.Count("NavigateToBidNowConfirmationView"));
            Assert.Empty(_fixture.Backend.UnderLock(s => lot.Bids.ToList()));
        }

        /// <summary>Searches the registration, as a user does, and opens the one vehicle found.</summary>
        private async Task<VehicleDetailsViewModel> OpenAsync(string vrm)
        {
            var search = _fixture.Locator.CreateSearchVehicleViewModel();
            search.NavigationService = _screens;
            search.SearchBarText = vrm;
            await search.SearchButtonTappedAsync();
            var details = _fixture.Locator.CreateVehicleDetailsViewModel(_log.Arg<VehicleDetailsViewInput>("NavigateToVehicleDetails"));
            details.NavigationService = _screens;
            details.BiddingInfoViewModel.NavigationService = _screens;
            await details.ViewWillAppear();
            await Screen.Until(() => details.ViewState.HasContent && !details.BuyingOptionsViewState.Loading, "the vehicle");
            Assert.Equal(vrm, details.RegistrationNumber);
            return details;
        }

        private B.Lot Lot(string sale, Func<B.Lot, bool> where, int index = 0) =>
            _fixture.Backend.UnderLock(s => s.Sales.Single(x => x.Code == sale).Lots.Where(where).ElementAt(index));

        /// <summary>The screens these jobs pass through, as the host implements them.</summary>
        public interface IScreens : VehicleDetailsViewModel.INavigationService, IBiddingInfoViewModelVersion.INavigationService,
            SearchVehicleViewModel.INavigationService, VehicleNoteViewModel.INavigationService,
            TrackedVehiclesViewModel.INavigationService, UpNextVehiclesViewModel.INavigationService, LotsWaitingViewModel.INavigationService
        {
        }
    }
}
