/*
 * Drives a single invoice button whose label depends on whether the invoice can be paid. The tap
 * behaves the same either way and goes to the listener.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class OpenInvoiceViewModel : IBiddingInfoViewModel
    {
        private readonly IViewInvoiceViewModelListener _listener;

        public OpenInvoiceViewModel(IViewInvoiceViewModelListener listener, bool canPayInvoice)
        {
            _listener = listener;
            CanPayInvoice = canPayInvoice;
            ViewInvoiceCommand = new RelayCommand(OnInvoiceCtaButtonTapped);
        }

        public RelayCommand ViewInvoiceCommand { get; }

        /// <summary>
        /// True picks the pay-invoice title and false the view-invoice title. CanPayInvoice is set
        /// only in the constructor, so the label never changes afterwards.
        /// </summary>
        public string OpenInvoiceButtonText => CanPayInvoice ? AppResources.PayInvoiceButtonTitle : AppResources.ViewInvoice;

        public bool CanPayInvoice { get; private set; }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.ViewInvoice;

        void OnInvoiceCtaButtonTapped() => _listener?.OnInvoiceCtaTapped();

        public interface IViewInvoiceViewModelListener
        {
            void OnInvoiceCtaTapped();
        }
    }
}
