/*
 * Wraps one Timeslot for a selectable list: its time range and availability text are formatted
 * once in the constructor, and selection is tracked with change notification.
 */
using System.Globalization;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class TimeslotViewModel : ViewModelBase
    {
        private bool _isSelected;

        public TimeslotViewModel(Timeslot timeslot)
        {
            // The day of month of the start without padding, so a slot starting on the 7th gets
            // the Key "7".
            Key = $"{timeslot.StartDate.Day}";
            // 24-hour invariant times, so a slot from 9:00 to 9:30 reads "09:00 - 09:30".
            var formatting = "HH:mm";
            var startTime = timeslot.StartDate.ToString(formatting, CultureInfo.InvariantCulture);
            var endTime = timeslot.EndDate.ToString(formatting, CultureInfo.InvariantCulture);

            Timeslot = timeslot;
            TimeLabelText = $"{startTime} - {endTime}";
            // Only a count of exactly one uses the singular text; zero and larger counts use the
            // plural format.
            AvailableSlotsLabelText = timeslot.AvailableSlots == 1 ? AppResources.AvailableTimeslotsSingular : string.Format(AppResources.AvailableTimeslotsPlural, timeslot.AvailableSlots);
        }

        public Timeslot Timeslot { get; }
        public string Key { get; }
        public string TimeLabelText { get; }
        public string AvailableSlotsLabelText { get; }

        public bool IsSelected
        {
            get => _isSelected;
            // Set raises PropertyChanged only when the value actually changes.
            set => Set(ref _isSelected, value);
        }
    }
}
