/*
 * Supplies the text for a help screen that describes the driver, single-transporter and
 * multi-transporter collection methods, all read from localized resources. Its dismiss command
 * asks the navigation service to close the help.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionMethodHelpViewModel : ViewModelBase
    {
        public CollectionMethodHelpViewModel()
        {
            DismissCommand = new RelayCommand(OnDismissButtonTapped);
        }

        /// <summary>
        /// Must be assigned before DismissCommand runs, since OnDismissButtonTapped calls it
        /// without a null check.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public string CollectionHelpDriverTitle => AppResources.CollectionDriverTitle;

        public string CollectionHelpSingleTransporterTitle => AppResources.CollectionSingleTransporterTitle;

        public string CollectionHelpMultiTransporterTitle => AppResources.CollectionMultiTransporterTitle;

        public string CollectionHelpDriverText => AppResources.CollectionDriverHelp;

        public string CollectionHelpMultiTransporterText => AppResources.CollectionMultiTransporterHelp;

        public string CollectionHelpSingleTransporterText => AppResources.CollectionSingleTransporterHelp;

        public string DismissButtonTitle => AppResources.CollectionHelpConfirmationTitle;

        public RelayCommand DismissCommand { get; }

        private void OnDismissButtonTapped()
        {
            NavigationService.DismissHelp();
        }

        public interface INavigationService
        {
            void DismissHelp();
        }
    }
}
