/*
 * Lets the user pick a collection timeslot within the next seven days and reserve it. ViewDidLoad
 * builds the day strip, selects a starting day and fetches slots into a lookup grouped by day;
 * choosing another day then refills Timeslots from that lookup with no new request. Confirming
 * reserves the chosen slot, returns it through NavigationService and, if an earlier booking id was
 * supplied, cancels that booking in the background. In-progress flags stop any command from
 * running during a reservation, and stop refresh from running during a fetch.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Api.Requests.BuyerApi;
    using RenleMex.BuyerApp.Core.Analytics;
    using RenleMex.BuyerApp.Core.Collections;
    using RenleMex.BuyerApp.Core.Helpers;
    using RenleMex.BuyerApp.Core.Resx;
    using RenleMex.BuyerApp.Core.Services;
    using RenleMex.BuyerApp.Core.Views;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using RenleMex.ApiClient;

    public class TimeslotPickerViewModel : ViewModelBase
    {
        private readonly ICollectionsService _collectionsService;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly Input _input;
        /// <summary>
        /// Number of days shown, starting today, which is also the day range asked of the service.
        /// </summary>
        private const int DaysInterval = 7;

        /// <summary>
        /// Null until the first successful fetch, and null again from the start of each refresh.
        /// While it is null, day changes update the header but leave the slot list and view state
        /// alone.
        /// </summary>
        private ILookup<string, TimeslotViewModel> _slotsLookup;
        private TimeslotPickerDayViewModel _selectedDateViewModel;
        private TimeslotViewModel _selectedTimeslotViewModel;
        private string _selectedDateHeaderLabel;

        private bool _postRequestInProgress;
        private bool _fetchTimeslotsRequestInProgress;

        public TimeslotPickerViewModel(ICollectionsService collectionsService, IAnalyticsLogger analyticsLogger, Input input)
        {
            _collectionsService = collectionsService;
            _analyticsLogger = analyticsLogger;
            _input = input;

            ConfirmCommand = new RelayCommand(ConfirmCurrentTimeslot, CanConfirmCurrentTimeslot);
            CancelCommand = new RelayCommand(DismissPicker, CanDismiss);
            RefreshCommand = new RelayCommand(async () => await RefreshTimeslotsList(), CanRefresh);
        }

        public interface INavigationService
        {
            void DismissPicker();

            void DismissWithTimeslot(TimeslotResult result);
        }

        public SmartObservableCollection<TimeslotViewModel> Timeslots { get; } =
            new SmartObservableCollection<TimeslotViewModel>();

        public SmartObservableCollection<TimeslotPickerDayViewModel> Days { get; } =
            new SmartObservableCollection<TimeslotPickerDayViewModel>();

        public ViewState CurrentState { get; } = new ViewState();

        public RelayCommand CancelCommand { get; }

        public RelayCommand ConfirmCommand { get; }

        public RelayCommand RefreshCommand { get; }

        public string Title => AppResources.TimeslotPickerTitle;

        public string CurrentTimeslotMessage => string.Format(
            AppResources.TimeslotPickerCurrentTimeslot,
            CurrentTimeSlotFormatted);

        /// <summary>
        /// Shown while editing until the caller marks the slot as already updated.
        /// </summary>
        public bool ShouldDisplayCurrentTimeslotMessage => _input.IsEditing && !_input.TimeslotUpdated;

        public string BookingTimeDisclaimerText => AppResources.TimeslotPickerTimeDisclaimer;

        public string RefreshButtonTitle => AppResources.TimeslotPickerRefreshButtonTitle;

        public string ConfirmButtonTitle => _input.IsEditing ? AppResources.EditCollectionTimeslotPickerConfirmButtonTitle : AppResources.TimeslotPickerConfirmButtonTitle;

        public string CancelButtonTitle => AppResources.TimeslotPickerCancelButtonTitle;

        public string LoadingText => AppResources.LoadingTimeslotsText;

        public string NoContentText => _input.IsEditing ? AppResources.EditCollectionNoAvailableTimeslotsText : AppResources.NoAvailableTimeslotsText;

        public string ErrorTitle => AppResources.GenericErrorTitle;

        public string ErrorMessage => AppResources.FetchTimeslotsErrorMessage;

        public TimeslotPickerDayViewModel SelectedDayViewModel
        {
            get => _selectedDateViewModel;
            // Null is ignored. Choosing a different day clears the slot selection, because that
            // slot belongs to the old day; choosing the same day again keeps it and only rebuilds
            // the header and list.
            set
            {
                if (value == null)
                {
                    return;
                }

                if (value != _selectedDateViewModel)
                {
                    SelectedTimeslotViewModel = null;
                }

                if (_selectedDateViewModel != null)
                {
                    _selectedDateViewModel.IsSelected = false;
                }

                _selectedDateViewModel = value;
                _selectedDateViewModel.IsSelected = true;

                UpdateSelectedDateHeaderLabel();
                UpdateTimeslotsView();
            }
        }

        public TimeslotViewModel SelectedTimeslotViewModel
        {
            get => _selectedTimeslotViewModel;
            // Keeps at most one slot flagged IsSelected and re-evaluates ConfirmCommand, which is
            // enabled only while a slot is chosen.
            set
            {
                if (_selectedTimeslotViewModel != null)
                {
                    _selectedTimeslotViewModel.IsSelected = false;
                }

                _selectedTimeslotViewModel = value;
                if (_selectedTimeslotViewModel != null)
                {
                    _selectedTimeslotViewModel.IsSelected = true;
                }

                ConfirmCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedDateHeaderLabel
        {
            get => _selectedDateHeaderLabel;

            private set => Set(ref _selectedDateHeaderLabel, value);
        }

        public INavigationService NavigationService { get; set; }

        public bool PostRequestInProgress
        {
            get => _postRequestInProgress;
            // A reservation in progress blocks all three commands, so the setter re-queries each
            // of them.
            private set
            {
                Set(ref _postRequestInProgress, value);
                ConfirmCommand.RaiseCanExecuteChanged();
                CancelCommand.RaiseCanExecuteChanged();
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only refresh depends on this flag, so only RefreshCommand is re-queried.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private bool FetchTimeslotsRequestInProgress
        {
            get => _fetchTimeslotsRequestInProgress;
            set
            {
                _fetchTimeslotsRequestInProgress = value;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private string CurrentTimeSlotFormatted => FormatCurrentTimeSlot(_input.CurrentTimeslotStartDate, _input.CurrentTimeSlotEndDate);

        public async Task ViewDidLoad()
        {
            // Seven consecutive days never repeat a day-of-month number, so the DayOfMonth text
            // identifies exactly one day in the strip.
            var today = DateTime.Now;
            for (var i = 0; i < DaysInterval; i++)
            {
                var date = today.AddDays(i);
                Days.Add(new TimeslotPickerDayViewModel(date));
            }

            // When editing, the day whose DayOfMonth matches the current slot's start day is
            // preselected, and First throws if that day is not among the seven. Selection runs
            // while the lookup is still null, so the list fills only once FetchTimeslots finishes.
            SelectedDayViewModel = _input.IsEditing ? Days.First(day => day.DayOfMonth == _input.CurrentTimeslotStartDate.Day.ToString()) : Days[0];
            await FetchTimeslots();
            // Reselection waits until after the fetch, because the fetch clears any selection and
            // rebuilds the slot objects from the response.
            if (_input.IsEditing && _input.TimeslotUpdated)
            {
                // No slot is selected if the updated slot is not among the fetched, filtered slots.
                SelectedTimeslotViewModel = Timeslots.FirstOrDefault(timeslot => timeslot.Timeslot.StartDate == _input.CurrentTimeslotStartDate);
            }
        }

        /// <summary>
        /// Sets the Loading state, clears the selection, asks for slots over DaysInterval days,
        /// then replaces the lookup and redraws. An ApiException sets the Error state and leaves
        /// the lookup as it was; other exceptions propagate. The fetch flag is cleared in every
        /// case, so refresh is enabled again.
        /// </summary>
        private async Task FetchTimeslots()
        {
            CurrentState.CurrentState = ViewState.State.Loading;
            FetchTimeslotsRequestInProgress = true;
            try
            {
                SelectedTimeslotViewModel = null;
                var timeslots = await _collectionsService.GetAvailableBookingTimeslots(_input.Location, _input.NumberOfRequiredSlots, DaysInterval);
                // The no-slots event is judged on the raw response, so slots later dropped by the
                // lead-time filter do not trigger it.
                if (!timeslots.Where(it => it.IsAvailable).Any())
                {
                    LogNoTimeslotsAvailable();
                }

                var currentDate = DateTime.Now;
                // Keeps available slots that start more than MinLeadTime hours from now and end
                // less than MaxLeadTime hours from now. With MinLeadTime 2, MaxLeadTime 48 and now
                // 10:00, a slot starting 11:00 is dropped because 09:00 is not after 10:00, a slot
                // from 13:00 to 14:00 today is kept, and one ending three days later is dropped.
                // Slots with a null Key are grouped under the empty string.
                _slotsLookup =
                    timeslots
                    .Where(it => it.IsAvailable && it.StartDate.AddHours(-_input.MinLeadTime) > currentDate && it.EndDate.AddHours(-_input.MaxLeadTime) < currentDate)
                    .Select(it => new TimeslotViewModel(it))
                    .ToLookup(viewModel => viewModel.Key ?? "");

                UpdateTimeslotsView();
            }
            catch (ApiException)
            {
                CurrentState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                FetchTimeslotsRequestInProgress = false;
            }
        }

        private void UpdateSelectedDateHeaderLabel()
        {
            var date = SelectedDayViewModel.DateTime.Date;
            SelectedDateHeaderLabel = date.ToString("dddd, MMMM d yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shows the lookup group whose key equals the selected day's DayOfMonth text, or an empty
        /// list if there is none. It then sets Content or NoContent based on the result.
        /// </summary>
        private void UpdateTimeslotsView()
        {
            if (_slotsLookup == null)
            {
                return;
            }

            if (_slotsLookup.Contains(_selectedDateViewModel?.DayOfMonth))
            {
                Timeslots.Reset(_slotsLookup[_selectedDateViewModel.DayOfMonth]);
            }
            else
            {
                Timeslots.Clear();
            }

            CurrentState.CurrentState = Timeslots.Any() ? ViewState.State.Content : ViewState.State.NoContent;
        }

        private bool CanConfirmCurrentTimeslot()
        {
            return SelectedTimeslotViewModel != null && !PostRequestInProgress;
        }

        [ExcludeFromCodeCoverage]
        private void DismissPicker()
        {
            NavigationService?.DismissPicker();
        }

        private bool CanDismiss()
        {
            return !PostRequestInProgress;
        }

        /// <summary>
        /// The lookup is cleared first, so after a failed refresh a day change stays in the Error
        /// state instead of showing old slots.
        /// </summary>
        private async Task RefreshTimeslotsList()
        {
            _slotsLookup = null;
            LogRefresh();
            await FetchTimeslots();
        }

        private bool CanRefresh()
        {
            return !PostRequestInProgress && !FetchTimeslotsRequestInProgress;
        }

        /// <summary>
        /// async void, so callers cannot await it. The new slot is reserved and handed back before
        /// the old booking is cancelled, so the earlier booking is released only once a replacement
        /// is held. On an ApiException the picker stays open with its selection kept; the finally
        /// block re-enables the commands either way.
        /// </summary>
        private async void ConfirmCurrentTimeslot()
        {
            PostRequestInProgress = true;
            try
            {
                LogSelectedTimeslot();
                var timeslot = SelectedTimeslotViewModel.Timeslot;
                var reservationResponse = await _collectionsService.ReserveTimeslot(timeslot, _input.Location, _input.NumberOfRequiredSlots);
                var result = new TimeslotResult(reservationResponse.Id, reservationResponse.ExpirationDate, timeslot);
                NavigationService?.DismissWithTimeslot(result);

                CancelExistingTimeslotWithFireAndForget();
            }
            catch (ApiException)
            {
                return;
            }
            finally
            {
                PostRequestInProgress = false;
            }
        }

        /// <summary>
        /// Runs only when an existing booking id was supplied; failures are swallowed, and nothing
        /// waits for the outcome.
        /// </summary>
        private async void CancelExistingTimeslotWithFireAndForget()
        {
            if (_input.ExistingTimeslotId.HasValue)
            {
                try
                {
                    await _collectionsService.CancelTimeslotBooking(_input.ExistingTimeslotId.Value);
                }
                catch (Exception)
                {
                    // fire and forget hence ignoring any exception that might happen
                }
            }
        }

        private void LogNoTimeslotsAvailable()
        {
            _analyticsLogger.LogAction("no-slots-available", _input.AnalyticsParameters, false);
        }

        /// <summary>
        /// Copies the shared parameters into a new dictionary, so the added component entry does
        /// not leak into later events.
        /// </summary>
        private void LogRefresh()
        {
            var refreshParameters = new Dictionary<string, string>(_input.AnalyticsParameters)
            {
                ["component"] = "timeslot",
            };

            _analyticsLogger.LogAction("refresh", refreshParameters, false);
        }

        private void LogSelectedTimeslot()
        {
            _analyticsLogger.LogAction("select-timeslot", _input.AnalyticsParameters, false);
        }

        private string FormatCurrentTimeSlot(DateTime start, DateTime end)
        {
            return CollectionInformationFormatter.FormatCurrentTimeslot(start, end);
        }

        /// <summary>
        /// The reservation handed back to the caller: the id and expiry from the reserve response,
        /// plus the slot that was reserved.
        /// </summary>
        public class TimeslotResult
        {
            public TimeslotResult(long id, DateTime expirationTime, Timeslot timeslot)
            {
                TimeslotId = id;
                ExpirationTime = expirationTime;
                Timeslot = timeslot;
            }

            public long TimeslotId { get; }

            public DateTime ExpirationTime { get; }

            public Timeslot Timeslot { get; }
        }

        /// <summary>
        /// Settings supplied by the caller. MinLeadTime and MaxLeadTime are hours, and
        /// ExistingTimeslotId, when set, is cancelled after a new slot is reserved. When editing,
        /// TimeslotUpdated reselects the current slot after loading and hides the current-slot
        /// message.
        /// </summary>
        public class Input
        {
            public string Location { get; set; }

            public DateTime CurrentTimeslotStartDate { get; set; }

            public DateTime CurrentTimeSlotEndDate { get; set; }

            public bool IsEditing { get; set; }

            public bool TimeslotUpdated { get; set; }

            public int NumberOfRequiredSlots { get; set; }

            public int MinLeadTime { get; set; }

            public int MaxLeadTime { get; set; }

            public long? ExistingTimeslotId { get; set; }

            public Dictionary<string, string> AnalyticsParameters { get; set; }
        }
    }
}
