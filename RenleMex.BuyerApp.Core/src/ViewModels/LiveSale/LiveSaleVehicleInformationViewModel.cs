/*
 * Supplies the text and message badge for the live-sale cell that describes a vehicle. Labels are
 * read from the vehicle input on each access, with fallbacks for missing mileage and price. A
 * settable message count drives the badge and its text through change notifications, and taps on
 * messages are forwarded to the callback passed in.
 */
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleVehicleInformationViewModel : ViewModelBase, ILiveSaleCellViewModel
    {
        #region Fields

        private VehicleDetailsViewInput _input;

        private Action _messagesTappedDelegate;
        private int _messageCount;

        #endregion
        #region Constructors

        public LiveSaleVehicleInformationViewModel(VehicleDetailsViewInput input, Action messagesTappedDelegate, bool isTrackingVehicle)
        {
            _input = input;
            _messagesTappedDelegate = messagesTappedDelegate;

            // Always executable; with a null callback the tap does nothing.
            MessagesCommand = new RelayCommand(() =>
            {
                _messagesTappedDelegate?.Invoke();
            }, false);

            // A tracked vehicle starts Tracked; otherwise it starts Untracked and stays so, since
            // TrackingState has no setter.
            TrackingState = isTrackingVehicle ? VehicleTrackingState.Tracked : VehicleTrackingState.Untracked;
        }

        #endregion
        #region ILiveSaleCellViewModel

        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.VehicleInfo;

        #endregion
        #region Properties

        public RelayCommand MessagesCommand { get; }

        public VehicleTrackingState TrackingState { get; }

        public string VehicleDescription => _input.Description;

        /// <summary>
        /// A null warranty status concatenates as empty, which leaves the label with a trailing
        /// space.
        /// </summary>
        public string MileageLabel => AppResources.LiveSaleMileageLabel + " " + _input.MileageWarrantyStatus;

        public string MileageValueLabel => _input.Mileage ?? "";

        public string CapCleanLabel => AppResources.LiveSaleCapPricesLabel;

        public string CapCleanValueLabel
        {
            get
            {
                // Both a null and an empty price show as "-"; any other string, even whitespace,
                // is shown as is.
                return !string.IsNullOrEmpty(_input.CapPriceValue) ? _input.CapPriceValue : "-";
            }
        }

        public int MessagesCount
        {
            get { return _messageCount; }
            set
            {
                // Set returns true only when the value actually changes, so the two dependent
                // properties are notified only then. Setting 3 after 0 shows the badge with "3",
                // and setting 3 again raises nothing.
                if (Set(ref _messageCount, value))
                {
                    RaisePropertyChanged(nameof(ShouldDisplayBadge));
                    RaisePropertyChanged(nameof(DisplayedMessageCount));
                }
            }
        }

        /// <summary>
        /// Any nonzero count, including a negative one, shows the badge.
        /// </summary>
        public bool ShouldDisplayBadge => MessagesCount != 0;

        public string DisplayedMessageCount => MessagesCount.ToString();
        #endregion
    }
}
