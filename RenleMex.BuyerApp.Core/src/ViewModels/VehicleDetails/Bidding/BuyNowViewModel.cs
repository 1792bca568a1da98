/*
 * Presents the buy-now price with its label and button text. On tap, it asks its listener to start
 * the buy-now flow.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BuyNowViewModel : IBiddingInfoViewModel
    {
        private readonly BiddingInfo _biddingInfo;
        private readonly IBuyNowViewModelListener _listener;

        public BuyNowViewModel(BiddingInfo biddingInfo, IBuyNowViewModelListener listener)
        {
            _biddingInfo = biddingInfo;
            _listener = listener;
            BuyNowCommand = new RelayCommand(BuyNowTapped);
        }

        public string PriceLabel => AppResources.BuyNowPriceLabel;

        public string Price => _biddingInfo.GetFormattedBuyNowPrice();

        public string BuyNowButtonText => AppResources.BuyNowButton;

        public RelayCommand BuyNowCommand { get; }
        
        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BuyNow;

        /// <summary>
        /// Passes null as the success-listener argument, so no extra success callback is supplied
        /// from here. A null _listener makes the tap do nothing.
        /// </summary>
        private void BuyNowTapped() => _listener?.OnBuyNowTapped(null);

        public interface IBuyNowViewModelListener
        {
            void OnBuyNowTapped(BuyNowConfirmationViewModel.IBuyNowSuccessListener listener);
        }
    }
}
