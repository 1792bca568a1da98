/*
 * Backs a notice for accounts that cannot buy online. It formats the message with a localized
 * website placeholder and exposes a registration link built from configuration. The dialog closes
 * through a navigation service that the host assigns after construction.
 */
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Configuration;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class NonBuyerAccountViewModel : ViewModelBase
    {
        const string RegisterLinkCampaignId = "bap|obrovio|buyer-app|registration|non-buyer|live-sale|register-to-buy-online";

        private IAppConfiguration _appConfiguration;

        public interface INavigationService
        {
            void Dismiss();
        }

        public NonBuyerAccountViewModel(IAppConfiguration appConfiguration)
        {
            _appConfiguration = appConfiguration;
            DismissCommand = new RelayCommand(Dismiss);
        }

        public NonBuyerAccountViewModel.INavigationService NavigationService { get; set; }

        public string NonBuyerAccountMessage => string.Format(AppResources.NonBuyerAccountMessage, LiveOnlineInfoLinkPlaceholder);

        public string LiveOnlineInfoLinkPlaceholder => AppResources.NonBuyerAccountMessageWebsitePlaceholder;

        public string LiveOnlineInfoLink
        {
            // Rebuilt on every read. It adds the campaign constant under the CID key to the
            // configured link with UriAddQuery, then passes the result through UriEncode.
            get => _appConfiguration.LiveOnlineInfoLink.UriAddQuery("CID", RegisterLinkCampaignId).UriEncode();
        }

        public string DismissButtonText => AppResources.Close;

        public RelayCommand DismissCommand { get; }

        private void Dismiss()
        {
            // If no navigation service has been assigned, the close command does nothing.
            NavigationService?.Dismiss();
        }
    }
}
