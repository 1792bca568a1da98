/*
 * Heading model for a lot's group of live-sale messages. Its display text is a localized format
 * that takes the lot number and depends on whether the lot is current.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    public class LiveSaleMessagesGroupViewModel : ViewModelBase
    {
        private bool _isCurrentLot;

        public bool IsCurrentLot
        {
            get => _isCurrentLot;
            set
            {
                // DisplayName is computed from IsCurrentLot, so it is announced as changed only
                // when Set reports that the flag changed.
                if (Set(nameof(IsCurrentLot), ref _isCurrentLot, value))
                    RaisePropertyChanged("DisplayName");
            }
        }

        public string LotNumber { get; set; }

        public string DisplayName =>
            string.Format(IsCurrentLot ? AppResources.ClerkMessageGroupCurrentLot : AppResources.ClerkMessageGroupRegularLot, LotNumber);
    }
}
