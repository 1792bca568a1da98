/*
 * Backs an informational screen about provisional bids by exposing localized message and
 * close-button text and a dismiss command. NavigationService is assigned by property after
 * construction, and it must be set before DismissCommand runs, because the tap handler calls it
 * directly.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    public class ProvisionalBidInfoViewModel : ViewModelBase
    {
        public ProvisionalBidInfoViewModel()
        {
            DismissCommand = new RelayCommand(OnDismissButtonTapped);
        }

        public INavigationService NavigationService { get; set; }

        public string ProvisionalInfoMessage => AppResources.ProvisionalBidInfoMessage;

        public string DismissButtonTitle => AppResources.Close;

        public RelayCommand DismissCommand { get; }

        private void OnDismissButtonTapped()
        {
            NavigationService.DismissInfo();
        }

        public interface INavigationService
        {
            void DismissInfo();
        }
    }
}
