/*
 * Backs the enter-live-sale button in the bidding area. It supplies the button text, reports the
 * EnterLiveSale type, and relays each tap on its command to the listener.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class EnterLiveSaleViewModel : IBiddingInfoViewModel
    {
        private readonly IEnterLiveSaleViewModelListener _listener;

        public EnterLiveSaleViewModel(IEnterLiveSaleViewModelListener listener)
        {
            _listener = listener;
            EnterLiveSaleCommand = new RelayCommand(OnEnterLiveSaleButtonTapped);
        }
        
        public string EnterLiveSaleButtonText => AppResources.EnterLiveSaleButtonText;

        public RelayCommand EnterLiveSaleCommand { get; }
        
        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.EnterLiveSale;
        
        /// <summary>
        /// With no listener, the null-conditional call means the tap is ignored.
        /// </summary>
        void OnEnterLiveSaleButtonTapped() => _listener?.OnEnterLiveSaleTapped();

        public interface IEnterLiveSaleViewModelListener
        {
            void OnEnterLiveSaleTapped();
        }
    }
}
