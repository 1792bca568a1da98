/*
 * Checks that LiveSaleLogger reports lot_Won for a sold lot: it ends one lot bid by the buyer and
 * one bid online, then reads back the LogAction calls the fixture recorded.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    [Collection(AppCollection.Name)]
    public class LiveSaleLoggerTests
    {
        private readonly AppFixture _fixture;

        public LiveSaleLoggerTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>A sold lot is reported won when the buyer's bid took it, and lost otherwise.</summary>
        [Fact]
        public void LotEnded_Sold_ReportsWhetherTheBuyerWonIt()
        {
            var logger = new LiveSaleLogger(_fixture.Locator.AnalyticsLogger);
            // The fixture is shared by the collection, so only calls after this mark belong to
            // this test.
            var mark = _fixture.Mark();

            foreach (var source in new[] { BidSource.You, BidSource.Online })
                logger.OnLotEnded(new LotEndedInformation(new BiddingStatus { LotStatus = LotStatus.Sold, CurrentBid = new CurrentBidInfo { BidSource = source } }, null, 7, true), false);

            // args[1] is the parameter dictionary; a missing key gives null.
            var won = _fixture.CallsTo("LogAction", mark).Select(args => ((Dictionary<string, string>)args[1]).GetValueOrDefault("lot_Won"));
            // The order follows the loop: You, then Online.
            Assert.Equal(new[] { "True", "False" }, won);
        }
    }
}
