/*
 * Keeps the bidding info and bidding service it is given in read-only fields. The class exposes no
 * member that uses them.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BidNowViewModel
    {
        private readonly BiddingInfo _biddingInfo;
        private readonly IBiddingService _biddingService;

        public BidNowViewModel(BiddingInfo biddingInfo, IBiddingService biddingService)
        {
            _biddingInfo = biddingInfo;
            _biddingService = biddingService;
        }
    }
}
