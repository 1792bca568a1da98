/*
 * Backs a confirmation prompt for leaving a payment screen: the constructor picks the message and
 * back-button caption from the location the payment was opened from, and the two commands forward
 * to a navigation service that the view assigns after construction. Until NavigationService is
 * set, both commands do nothing.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using static RenleMex.BuyerApp.Core.ViewModels.RalteMex.PaymentViewModel;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PaymentDismissConfirmationViewModel : ViewModelBase
    {
        public interface INavigationService
        {
            void CancelConfirmation();
            void DismissPaymentPage();
        }

        public INavigationService NavigationService { get; set; }
        public RelayCommand CancelCommand { get; }

        public RelayCommand BackToPurchasesCommand { get; }

        public string PaymentDismissMessage { get; private set; }
        public string BackButtonTitle { get; private set; }

        public string CancelButtonTitle => AppResources.Cancel;

        /// <summary>
        /// The texts are fixed here and raise no change notifications. An enum value with no
        /// matching case leaves both PaymentDismissMessage and BackButtonTitle null.
        /// </summary>
        public PaymentDismissConfirmationViewModel(PaymentOpenedLocation paymentOpenedLocation)
        {
            CancelCommand = new RelayCommand(CancelButtonPressed);
            BackToPurchasesCommand = new RelayCommand(BackToPurchasesButtonPressed);

            switch (paymentOpenedLocation)
            {
                case PaymentOpenedLocation.Purchases:
                    PaymentDismissMessage = AppResources.PaymentDismissPurchasesMessage;
                    BackButtonTitle = AppResources.BackToPurchasesButtonText;
                    break;

                case PaymentOpenedLocation.Deliveries:
                    PaymentDismissMessage = AppResources.PaymentDismissDeliveriesMessage;
                    BackButtonTitle = AppResources.BackToDeliveriesButtonText;
                    break;

                case PaymentOpenedLocation.Sundry:
                    PaymentDismissMessage = AppResources.PaymentDismissSundryInvoicesMessage;
                    BackButtonTitle = AppResources.BackToSundryInvoiceButtonText;
                    break;
            }
        }

        private void CancelButtonPressed()
        {
            NavigationService?.CancelConfirmation();
        }

        /// <summary>
        /// This serves the deliveries and sundry variants as well as purchases, and in every case
        /// it dismisses the payment page.
        /// </summary>
        private void BackToPurchasesButtonPressed()
        {
            NavigationService?.DismissPaymentPage();
        }
    }
}
