/*
 * Backs a screen saying the booking time has run out, with a rebook button whose command asks the
 * navigation service to dismiss the screen and open the timeslot picker.
 */
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class BookingTimeElapsedViewModel : ViewModelBase
    {
        public BookingTimeElapsedViewModel()
        {
            // If no navigation service has been set, the command does nothing.
            RebookCommand = new RelayCommand(() => {
                NavigationService?.DismissAndOpenTimeslotPicker();
            });
        }

        public string TimeElapsedMessage => AppResources.BookingTimeElapsedMessage;
        public string RebookButtonTitle => AppResources.BookingTimeElapsedRebookButtonTitle;
        public RelayCommand RebookCommand { get; }
        public INavigationService NavigationService { get; set; }
        public interface INavigationService
        {
            void DismissAndOpenTimeslotPicker();
        }
    }
}
