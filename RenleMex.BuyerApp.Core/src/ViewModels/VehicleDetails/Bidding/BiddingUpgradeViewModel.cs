/*
 * Backs the upgrade-account prompt in the bidding area. It supplies the button text, reports the
 * BiddingUpgrade type, and forwards a tap on the command to its listener.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class BiddingUpgradeViewModel : IBiddingInfoViewModel
    {
        private readonly IBiddingUpgradeViewModelListener _listener;

        public BiddingUpgradeViewModel(IBiddingUpgradeViewModelListener listener)
        {
            _listener = listener;
            UpgradeCommand = new RelayCommand(UpgradeTapped);
        }

        public string UpgradeButtonText => AppResources.UpgradeAccountButton;

        public RelayCommand UpgradeCommand { get; }

        public BiddingInfoViewModelType Type => BiddingInfoViewModelType.BiddingUpgrade;

        /// <summary>
        /// With a null listener, the null-conditional call turns the tap into a no-op.
        /// </summary>
        private void UpgradeTapped() => _listener?.OnUpgradeTapped();

        public interface IBiddingUpgradeViewModelListener
        {
            void OnUpgradeTapped();
        }
    }
}
