/*
 * Supplies the text and dismiss action for a screen explaining notifications. The bullets, title
 * and close label come from the app's resource strings. Tapping dismiss hands closing to a
 * host-assigned navigation service through the nested interface.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using RenleMex.BuyerApp.Core.Resx;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.ViewModels.Notifications
{
    public class UnderstandingNotificationsViewModel : ViewModelBase
    {
        /// <summary>
        /// The three bullets are read from the resources once, when the view model is created, and
        /// keep that order.
        /// </summary>
        public List<string> UnderstandingNotificationsBullets { get; } = new List<string>
        {
            AppResources.UnderstandingNotificationsFirstBullet,
            AppResources.UnderstandingNotificationsSecondBullet,
            AppResources.UnderstandingNotificationsThirdBullet
        };

        public UnderstandingNotificationsViewModel()
        {
            DismissCommand = new RelayCommand(OnDismissButtonTapped);
        }

        public INavigationService NavigationService { get; set; }
        public RelayCommand DismissCommand { get; }

        public string Title => AppResources.UnderstandingNotificationsTitle;
        public string CloseButtonTitle => AppResources.Close;

        private void OnDismissButtonTapped()
        {
            // NavigationService is set by the host after construction; if it is still null, the
            // tap does nothing.
            NavigationService?.DismissUnderstandingNotifications();
        }

        public interface INavigationService
        {
            void DismissUnderstandingNotifications();
        }
    }
}
