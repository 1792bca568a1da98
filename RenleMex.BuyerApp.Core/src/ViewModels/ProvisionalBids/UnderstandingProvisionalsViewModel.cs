/*
 * Supplies the five bullet points, title and close label for a screen explaining provisional bids,
 * all read from the app's resource strings. A single dismiss command hands the close action to a
 * host-assigned navigation service.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Resx;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    public class UnderstandingProvisionalsViewModel : ViewModelBase
    {
        /// <summary>
        /// The five bullets are read from the resources once, when the view model is created, and
        /// keep the listed order.
        /// </summary>
        public List<string> UnderstandingProvisionalsBullets { get; } = new List<string>
        {
            AppResources.UnderstandingProvisionalBidsFirstBullet,
            AppResources.UnderstandingProvisionalBidsSecondBullet,
            AppResources.UnderstandingProvisionalBidsThirdBullet,
            AppResources.UnderstandingProvisionalBidsFourthBullet,
            AppResources.UnderstandingProvisionalBidsFifthBullet
        };

        public UnderstandingProvisionalsViewModel()
        {
            DismissCommand = new RelayCommand(OnDismissButtonTapped);
        }

        public INavigationService NavigationService { get; set; }
        public RelayCommand DismissCommand { get; }

        public string Title => AppResources.UnderstandingProvisionalBids;
        public string CloseButtonTitle => AppResources.Close;

        private void OnDismissButtonTapped()
        {
            // The host sets NavigationService after construction; while it is null, tapping
            // dismiss does nothing.
            NavigationService?.DismissUnderstandingProvisionals();
        }

        public interface INavigationService
        {
            void DismissUnderstandingProvisionals();
        }
    }
}
