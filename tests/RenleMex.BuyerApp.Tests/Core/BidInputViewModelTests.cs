/*
 * Tests how BidInputViewModel steps the bid amount. It covers where the amount starts from the
 * bidding info, how the increment and decrement commands snap onto the step grid, and when the
 * commands are disabled. BidNowInput builds the bid-now case. The proxy case goes through
 * SetupWithProxyBiddingInfo, whose amounts are in pence.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class BidInputViewModelTests
    {
        /// <summary>A bid-now input for a lot starting at 1,000 in steps of 50.</summary>
        private static BidInputViewModel BidNowInput(decimal currentBid, decimal? buyNow = null, bool canBid = true)
        {
            var input = new BidInputViewModel();
            input.SetupWithBiddingInfo(new BiddingInfo { BidIncrement = 50, StartingBidAmount = 1000, CurrentBidAmount = currentBid, BuyNowPrice = buyNow, UserCanPlaceBid = canBid });
            return input;
        }

        /// <summary>The starting bid, a plain step and the below-minimum step are the bid-now screen test's (BiddingScreenTests).</summary>
        [Fact]
        public void Stepping_StartsOneStepAboveTheCurrentBid_SnapsOntoTheIncrement_AndKeepsUnderBuyNow()
        {
            // Start is the current bid plus one step, 1200 + 50 = 1250. That is the lowest allowed
            // bid, so decrement is already disabled.
            var input = BidNowInput(1200, buyNow: 1400);
            Assert.Equal(1250, input.Amount);
            Assert.False(input.DecrementCommand.CanExecute(null));

            // An off-step 1275 goes up to the next step, 1300, not 1325.
            input.Amount = 1275;
            input.IncrementCommand.Execute(null);
            Assert.Equal(1300, input.Amount);
            // 1350 + 50 would reach the buy-now price of 1400, so increment is disabled.
            input.Amount = 1350;
            Assert.False(input.IncrementCommand.CanExecute(null));

            input.Amount = 1275;
            input.DecrementCommand.Execute(null);
            Assert.Equal(1250, input.Amount);
            // An amount above buy-now comes down to the highest step below it, 1350.
            input.Amount = 2000;
            input.DecrementCommand.Execute(null);
            Assert.Equal(1350, input.Amount);
        }

        [Fact]
        public void Stepping_DownFromAnOnStepAmount_StopsAtAnOffStepMinimum()
        {
            // Minimum is 1225 + 50 = 1275, which lies between steps. Stepping down from 1300 would
            // give 1250, which is below it, so the amount stops at 1275.
            var input = BidNowInput(1225);
            input.Amount = 1300;

            input.DecrementCommand.Execute(null);
            Assert.Equal(1275, input.Amount);
        }

        [Fact]
        public void WithoutBuyingRights_NeitherStepIsOffered()
        {
            var input = BidNowInput(0, canBid: false);
            input.Amount = 1500;

            Assert.False(input.IncrementCommand.CanExecute(null) || input.DecrementCommand.CanExecute(null));
        }

        [Fact]
        public void ProxySetup_StartsAtTheBuyersProxyBid_ReadInPence()
        {
            var input = new BidInputViewModel();
            // Pence: a step of 10000 is 100, and the proxy bid of 250000 is 2500, so one step down
            // gives 2400.
            input.SetupWithProxyBiddingInfo(new ProxyBiddingInfo { BidIncrement = 10000, UserCanPlaceBid = true, ProxyBid = new ProxyBid { Amount = 250000 } });

            Assert.Equal(2500, input.Amount);
            input.DecrementCommand.Execute(null);
            Assert.Equal(2400, input.Amount);
        }
    }
}
