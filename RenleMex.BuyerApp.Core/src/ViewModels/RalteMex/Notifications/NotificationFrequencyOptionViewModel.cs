/*
 * Represents one choice in the up-next notification frequency picker: a localized title and
 * description, the lots-away count that the picker passes to the registration call, and an
 * IsSelected flag that raises change notifications through MvvmLight's Set. Instances come from
 * the three factory methods, which pair each count with its matching resources.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications
{
    public class NotificationFrequencyOptionViewModel : ViewModelBase
    {
        private bool _isSelected;

        public string FrequencyOptionTitle { get;  private set; }
        public string FrequencyOptionDescription { get; private set; }
        /// <summary>
        /// The picker matches this against IUserService.UpNextNotificationsLotsAway to restore the
        /// selection, so these values must stay in step with the 5, 10 and 15 cases in
        /// NotificationSettingsViewModel's display switches.
        /// </summary>
        public int FrequencyOptionValue { get; private set; }
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public static NotificationFrequencyOptionViewModel FiveLots()
        {
            return new NotificationFrequencyOptionViewModel
            {
                FrequencyOptionTitle = AppResources.FiveLotsAwayTitle,
                FrequencyOptionDescription = AppResources.FiveLotsAwayDescription,
                FrequencyOptionValue = 5
            };
        }

        public static NotificationFrequencyOptionViewModel TenLots()
        {
            return new NotificationFrequencyOptionViewModel
            {
                FrequencyOptionTitle = AppResources.TenLotsAwayTitle,
                FrequencyOptionDescription = AppResources.TenLotsAwayDescription,
                FrequencyOptionValue = 10
            };
          
        }
        public static NotificationFrequencyOptionViewModel FifteenLots()
        {
            return new NotificationFrequencyOptionViewModel
            {
                FrequencyOptionTitle = AppResources.FifteenLotsAwayTitle,
                FrequencyOptionDescription = AppResources.FifteenLotsAwayDescription,
                FrequencyOptionValue = 15
            };
        }
    }
}
