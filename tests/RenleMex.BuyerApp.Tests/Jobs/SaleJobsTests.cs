using BuyerBackend.State;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class SaleJobsTests
    {
        private readonly AppFixture _fixture;

        public SaleJobsTests(AppFixture fixture) => _fixture = fixture;

        private Sale Sale(string code) => _fixture.Backend.State.Sales.Single(s => s.Code == code);

        private T Read<T>(Func<T> read)
        {
            lock (_fixture.Backend.State.Sync)
                return read();
        }

        /// <summary>Steps the sale clock until a lot is on sale, with someone other than the trader bidding on it.</summary>
        private Lot LotOnSale()
        {
            for (var i = 0; i < 10 && Read(() => Sale("OL-L1").Status != "started" || Sale("OL-L1").LotPhase == "Hammered"); i++)
                _fixture.Backend.Engine.Tick();
            var lot = Read(() => Sale("OL-L1").CurrentLot);
            if (Read(() => lot.CurrentBid?.User != null))
                Read(() => _fixture.Backend.State.PlaceBid(lot, null, BackendState.MinimumBidPence(lot), "Hall"));
            return lot;
        }

        private async Task<(LiveSaleViewModel, Screen)> JoinLiveSaleAsync()
        {
            await _fixture.SignInAsync();
            var liveSale = _fixture.Locator.CreateLiveSaleViewModel();
            liveSale.NavigationService = Screen.Of<LiveSaleViewModel.INavigationService>(out var screen);
            liveSale.Input = new LiveSaleViewInput { SaleCode = "OL-L1", LolSaleCode = "LOL1001", SaleName = "Online Live Sale" };
            liveSale.ViewDidLoad();
            await Screen.Until(() => screen.Went("NavigateToTermsAndConditions"), "the terms");
            liveSale.OnTermsAndConditionsAccepted();
            return (liveSale, screen);
        }

        [Fact]
        public async Task LiveSale_JoinSeeTheLotAndMessages_BidAndSeeTheResult()
        {
            var lot = LotOnSale();
            var (liveSale, _) = await JoinLiveSaleAsync();
            var control = liveSale.LiveSaleBiddingControlViewModel;
            await Screen.Until(() => liveSale.CellViewModels.OfType<LiveSaleVehicleInformationViewModel>().Any() && control.SlidingControlSlidingText?.Length > 0, "the lot");

            var info = liveSale.CellViewModels.OfType<LiveSaleVehicleInformationViewModel>().Single();
            Assert.Contains(lot.Make, info.VehicleDescription);
            var minimum = Read(() => BackendState.MinimumBidPence(lot));
            Assert.Equal(string.Format(AppResources.SwipeToBidMessage, $"£{minimum / 100:n0}"), control.SlidingControlSlidingText);

            control.PlaceBidCommand.Execute(null);
            await Screen.Until(() => control.SlidingControlBottomText == AppResources.HighestBidderMessage, "the bid taken");

            for (var i = 0; i < 400 && Read(() => Sale("OL-L1").CurrentLot == lot && Sale("OL-L1").LotPhase != "Hammered"); i++)
                _fixture.Backend.Engine.Tick();
            var result = Read(() => lot.Status);
            await Screen.Until(() => liveSale.MessagePreviewText?.Contains($"lot {lot.LotNumber},") == true, "the clerk's message");
            Assert.StartsWith(result == "sold" ? "Lot sold:" : "Lot sold provisionally:", liveSale.MessagePreviewText);
            await Screen.Until(() => control.HammerStatus == (result == "sold" ? HammerStatus.Sold : HammerStatus.SoldProvisionally), "the hammer");
            Assert.Equal(1, liveSale.CellViewModels.OfType<LiveSaleVehicleInformationViewModel>().Single().MessagesCount);
            liveSale.CloseCommand.Execute(null);
        }

        [Fact]
        public async Task AuctionCentre_ListsTodaysAndTomorrowsSales_FollowsTheLiveLot_AndEntersTheSale()
        {
            await _fixture.SignInAsync();
            var centre = _fixture.Locator.CreateAuctionCentreViewModel();
            centre.NavigationService = Screen.Of<AuctionCentreViewModel.INavigationService>(out var screen);
            centre.ViewWillAppear();
            await Screen.Until(() => centre.TodayAuctionCentreSaleList.ViewState.CurrentState == ViewState.State.Content, "today's sales");

            Assert.Equal(new[] { "Online Live Sale", "Blackmoor Car Sale" }, centre.TodayAuctionCentreSaleList.Sales.Select(s => s.SaleName));
            Assert.Equal("Northfield Commercial Sale", centre.TomorrowAuctionCentreSaleList.Sales.Single().SaleName);
            Assert.False(centre.TomorrowAuctionCentreSaleList.Sales.Single().ShouldDisplayEnterSaleButton);

            // The hub tells the branch each time the sale clock moves the live sale to its next lot.
            var cell = centre.TodayAuctionCentreSaleList.Sales[0];
            for (var i = 0; ; i++)
            {
                Assert.True(i < 1000, "the live sale never moved on");
                var before = Read(() => Sale("OL-L1").CurrentLot?.LotNumber);
                _fixture.Backend.Engine.Tick();
                var (now, open) = Read(() => (Sale("OL-L1").CurrentLot?.LotNumber, Sale("OL-L1").Lots.Count(BackendState.IsOpen)));
                if (now != null && now != before && await Screen.Within(() => cell.CurrentLot == now && cell.LotsCount == open, 1000))
                    break;
            }

            cell.EnterSaleCommand.Execute(null);
            Assert.Equal("OL-L1", screen.Arg<LiveSaleViewInput>("NavigateToLiveSale").LolSaleCode);
            centre.ViewWillDisappear();
        }
    }
}
