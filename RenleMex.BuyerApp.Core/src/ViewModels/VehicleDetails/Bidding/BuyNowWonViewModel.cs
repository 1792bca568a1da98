/*
 * Shows the outcome of a successful buy-now: a title, subtitle, details text and a link to the
 * purchases page. It also offers a Done button that tells the listener the user has finished.
 */
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BuyNowWonViewModel : IBiddingInfoViewModel
    {
        /// <summary>
        /// Sent unchanged as the CID query value on the purchases link.
        /// </summary>
        private const string RalteMexLinkCampaignId = "bap|obrovio|buyer-app|my-obrovio||buy-now-confirmation-model|my-obrovio";

        private readonly IBuyNowWonViewModelListener _listener;

        public BuyNowWonViewModel(IBuyNowWonViewModelListener listener)
        {
            _listener = listener;
            OkCommand = new RelayCommand(OkTapped);
        }

        public string Title => AppResources.BuyNowWonTitle;

        public string Subtitle => AppResources.BuyNowWonSubtitle;

        /// <summary>
        /// Rebuilt on every read from the current configuration. The CID parameter is added to the
        /// configured link first, and the whole result is then passed through UriEncode.
        /// </summary>
        public string RalteMexUrl => AppConfiguration.Current.RalteMexPurchasesLink.UriAddQuery("CID", RalteMexLinkCampaignId).UriEncode();

        public string RalteMexUrlPlaceholder => AppResources.PurchaseBannerLinkPlaceholder;

        public string Details => AppResources.BuyNowWonDescription;

        public string OkButtonText => AppResources.Done;

        public RelayCommand OkCommand { get; }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BuyNowWon;

        private void OkTapped() => _listener?.OnBuyNowWonOkTapped();

        public interface IBuyNowWonViewModelListener
        {
            void OnBuyNowWonOkTapped();
        }
    }
}
