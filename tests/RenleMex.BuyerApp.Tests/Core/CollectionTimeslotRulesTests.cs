/*
 * Tests collection booking against the shared fixture's test backend. Each test signs in, builds
 * view models through the fixture's locator, drives their commands and waits on navigation
 * recorded by Screen. OpenPickerAsync and ReserveAsync form the pick-and-reserve path. The picker
 * loads slots in ViewDidLoad, and a confirmed selection is reserved and returned through the
 * DismissWithTimeslot navigation. The booking tests feed such results straight into
 * BookCollectionViewModel. Because tests in the collection share one backend, a test that still
 * holds a reservation at its end removes it.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    /// <summary>The collection booking rules: the picker's lead times and branches, slot capacity, the reservation's booking timer, the drivers' emails.</summary>
    [Collection(AppCollection.Name)]
    public class CollectionTimeslotRulesTests
    {
        /// <summary>
        /// Shared by the collection's tests, so backend state carries over from one test to the
        /// next.
        /// </summary>
        private readonly AppFixture _fixture;

        public CollectionTimeslotRulesTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Opens a picker for a given number of vehicles and branch. Passing existing names a
        /// reservation that the new one replaces.
        /// </summary>
        private async Task<(TimeslotPickerViewModel, Screen)> OpenPickerAsync(int vehicles, long? existing = null, string location = "Blackmoor")
        {
            var picker = _fixture.Locator.CreateCalendarViewModel(new TimeslotPickerViewModel.Input
            {
                Location = location, MinLeadTime = 2, MaxLeadTime = 48, NumberOfRequiredSlots = vehicles, ExistingTimeslotId = existing,
                AnalyticsParameters = new Dictionary<string, string>()
            });
            // Screen.Of returns a recording navigation service. The screen lets a test wait on
            // navigation calls and read their arguments.
            picker.NavigationService = Screen.Of<TimeslotPickerViewModel.INavigationService>(out var screen);
            // Days and Timeslots are filled here, so they can only be read after this completes.
            await picker.ViewDidLoad();
            return (picker, screen);
        }

        private static async Task<TimeslotPickerViewModel.TimeslotResult> ReserveAsync(TimeslotPickerViewModel picker, Screen screen, TimeslotViewModel slot)
        {
            // Confirm finishes asynchronously, so the wait is on the DismissWithTimeslot
            // navigation, whose argument is the reservation.
            picker.SelectedTimeslotViewModel = slot;
            picker.ConfirmCommand.Execute(null);
            await Screen.Until(() => screen.Went("DismissWithTimeslot"), "the reservation");
            return screen.Arg<TimeslotPickerViewModel.TimeslotResult>("DismissWithTimeslot");
        }

        [Fact]
        public async Task Picker_OffersOnlySlotsWithRoomForEveryVehicle_AndReleasesTheReservationItReplaces()
        {
            await _fixture.SignInAsync();
            var (picker, screen) = await OpenPickerAsync(vehicles: 3);
            picker.SelectedDayViewModel = picker.Days[1];
            // The start time is kept because the second picker builds new slot view models, which
            // can only be matched by time.
            var slot = picker.Timeslots[0].Timeslot.StartDate;
            var first = await ReserveAsync(picker, screen, picker.Timeslots[0]);

            // Three of the slot's four places are held, so two more vehicles don't fit there.
            var (again, againScreen) = await OpenPickerAsync(vehicles: 2, existing: first.TimeslotId);
            again.SelectedDayViewModel = again.Days[1];
            // The remembered slot has one place left, so it must not be offered for two vehicles.
            Assert.DoesNotContain(again.Timeslots, t => t.Timeslot.StartDate == slot);
            var second = await ReserveAsync(again, againScreen, again.Timeslots[0]);
            // The replaced reservation is released after the new one is made and not at once, so
            // the test waits instead of asserting.
            await Screen.Until(() => _fixture.Backend.UnderLock(s => s.Reservations.All(r => r.Id != first.TimeslotId)), "the replaced reservation released");

            // Frees the slot's places so later tests in the collection find its full capacity.
            _fixture.Backend.UnderLock(s => s.Reservations.RemoveAll(r => r.Id == second.TimeslotId));
        }

        [Fact]
        public async Task Picker_ShowsNoSlotsBeyondTheLeadTime_ClearsTheSlotOnADayChange_AndShowsAnErrorForAnUnknownBranch()
        {
            await _fixture.SignInAsync();
            var (picker, _) = await OpenPickerAsync(vehicles: 1);
            picker.SelectedDayViewModel = picker.Days[1];
            picker.SelectedTimeslotViewModel = picker.Timeslots[0];
            // Confirm is enabled once a slot is selected.
            Assert.True(picker.ConfirmCommand.CanExecute(null));

            // Days[6] lies outside the lead window, so it shows no slots. The day change also
            // clears the selected slot, which disables Confirm.
            picker.SelectedDayViewModel = picker.Days[6];
            Assert.Equal(ViewState.State.NoContent, picker.CurrentState.CurrentState);
            Assert.False(picker.ConfirmCommand.CanExecute(null));

            // A branch the backend does not know makes loading fail, leaving the picker in the
            // error state.
            var (nowhere, _) = await OpenPickerAsync(vehicles: 1, location: "Atlantis");
            Assert.Equal(ViewState.State.Error, nowhere.CurrentState.CurrentState);
        }

        /// <summary>Editing a booking whose re-picked slot the branch no longer offers opens the picker with no slot selected.</summary>
        [Fact]
        public async Task Picker_EditingARepickedSlotNoLongerOffered_OpensWithNoSlotSelected()
        {
            await _fixture.SignInAsync();
            // Tomorrow at 07:00, a start this test expects the branch not to offer.
            // TimeslotUpdated marks it as a slot picked again during the edit.
            var start = DateTime.Today.AddDays(1).AddHours(7);
            var picker = _fixture.Locator.CreateCalendarViewModel(new TimeslotPickerViewModel.Input
            {
                Location = "Blackmoor", MinLeadTime = 2, MaxLeadTime = 48, NumberOfRequiredSlots = 1, IsEditing = true, TimeslotUpdated = true,
                CurrentTimeslotStartDate = start, CurrentTimeSlotEndDate = start.AddHours(1), AnalyticsParameters = new Dictionary<string, string>()
            });
            picker.NavigationService = Screen.Of<TimeslotPickerViewModel.INavigationService>(out _);

            await picker.ViewDidLoad();

            // The day's slots are still listed, and only the selection is left empty.
            Assert.NotEmpty(picker.Timeslots);
            Assert.Null(picker.SelectedTimeslotViewModel);
        }

        [Fact]
        public async Task BookingTimer_CountsTheReservationDown_AndWhenItRunsOutAsksForANewSlot()
        {
            await _fixture.SignInAsync();
            var book = _fixture.Locator.CreateBookCollectionViewModel(new BookCollectionViewModel.BookCollectionInput
            {
                Location = "Blackmoor", Vehicles = new List<CollectionVehicle> { new CollectionVehicle { Vrm = "AB12 CDE" } }
            });
            book.NavigationService = Screen.Of<BookCollectionViewModel.INavigationService>(out var screen);
            book.Drivers[0].Name = "Jo Driver";
            var slot = new Timeslot { StartDate = DateTime.Now.AddDays(1), EndDate = DateTime.Now.AddDays(1).AddHours(1) };

            // A reservation running for five minutes. Once the timer has ticked, its text reads
            // like "4min 59sec".
            book.UpdateWithTimeslotResult(new TimeslotPickerViewModel.TimeslotResult(1, DateTime.Now.AddMinutes(5), slot));
            // The timer text is set asynchronously, so the test waits for the first value.
            await Screen.Until(() => book.TimeslotExpirationTime != null, "the timer");
            Assert.Matches("^4min [0-9]+sec$", book.TimeslotExpirationTime);
            Assert.True(book.ShouldDisplayTimerMessageDisclaimer);
            Assert.True(book.CollectionDetailsPageContinueCommand.CanExecute(null));

            // A new result restarts the countdown, now with only 1.5 seconds left.
            book.UpdateWithTimeslotResult(new TimeslotPickerViewModel.TimeslotResult(2, DateTime.Now.AddSeconds(1.5), slot));
            await Screen.Until(() => screen.Went("NavigateToTimeElapsedDialog"), "the reservation to run out");
            // The last tick can land just either side of zero, so 1, 0, -0 and -1 seconds are all
            // accepted.
            Assert.Matches("^-?[01]sec$", book.TimeslotExpirationTime);
            Assert.Equal(AppResources.DateAndTimePlaceholderText, book.TimeslotText);
            Assert.False(book.ShouldDisplayTimerMessageDisclaimer);
            Assert.False(book.CollectionDetailsPageContinueCommand.CanExecute(null));
            book.SafeDispose();
        }

        /// <summary>A reservation that runs out on the confirmation step can't be confirmed until a slot is picked again.</summary>
        [Fact]
        public async Task BookingTimer_WhenTheReservationRunsOutOnTheConfirmationStep_TheBookingCannotBeConfirmed()
        {
            await _fixture.SignInAsync();
            var book = _fixture.Locator.CreateBookCollectionViewModel(new BookCollectionViewModel.BookCollectionInput
            {
                Location = "Blackmoor", Vehicles = new List<CollectionVehicle> { new CollectionVehicle { Vrm = "AB12 CDE" } }
            });
            book.NavigationService = Screen.Of<BookCollectionViewModel.INavigationService>(out var screen);
            book.Drivers[0].Name = "Jo Driver";
            // With a driver name, a slot and both checkboxes set, the confirmation step can
            // continue.
            book.StorageFeesChecked = true;
            book.BookingRefChecked = true;
            // The 1.5-second expiry leaves the reservation live for the check just below.
            book.UpdateWithTimeslotResult(new TimeslotPickerViewModel.TimeslotResult(1, DateTime.Now.AddSeconds(1.5),
                new Timeslot { StartDate = DateTime.Now.AddDays(1), EndDate = DateTime.Now.AddDays(1).AddHours(1) }));
            Assert.True(book.CollectionConfirmationPageContinueCommand.CanExecute(null));

            await Screen.Until(() => screen.Went("NavigateToTimeElapsedDialog"), "the reservation to run out");
            Assert.False(book.CollectionConfirmationPageContinueCommand.CanExecute(null));
            book.SafeDispose();
        }

        /// <summary>Editing a booking that is no longer listed, e.g. cancelled meanwhile, shows the error state.</summary>
        [Fact]
        public async Task EditingABookingNoLongerListed_ShowsTheError()
        {
            await _fixture.SignInAsync();
            var book = _fixture.Locator.CreateBookCollectionViewModel(new BookCollectionViewModel.BookCollectionInput
            {
                Location = "Blackmoor", Vehicles = new List<CollectionVehicle>(), IsEditing = true, BookingReference = "COL-0000"
            });
            book.NavigationService = Screen.Of<BookCollectionViewModel.INavigationService>(out _);

            // Not awaited; loading carries on, so the test waits for the error state.
            book.ViewDidLoad();

            await Screen.Until(() => book.ViewState.CurrentState == ViewState.State.Error, "the error state");
        }

        [Fact]
        public async Task ADriversInvalidEmail_IsWarnedOf_AndHoldsTheBooking()
        {
            await _fixture.SignInAsync();
            var book = _fixture.Locator.CreateBookCollectionViewModel(new BookCollectionViewModel.BookCollectionInput
            {
                Location = "Blackmoor", Vehicles = new List<CollectionVehicle> { new CollectionVehicle { Vrm = "AB12 CDE" } }
            });
            book.Drivers[0].Name = "Jo Driver";
            book.UpdateWithTimeslotResult(new TimeslotPickerViewModel.TimeslotResult(1, DateTime.Now.AddMinutes(5),
                new Timeslot { StartDate = DateTime.Now.AddDays(1), EndDate = DateTime.Now.AddDays(1).AddHours(1) }));
            Assert.True(book.CollectionDetailsPageContinueCommand.CanExecute(null));

            // Setting only the email both shows the warning and disables continue, even with the
            // slot and driver name still valid.
            book.Drivers[0].Email = "jo@trader";

            Assert.True(book.Drivers[0].ShouldDisplayInvalidEmailAddressMessage);
            Assert.False(book.CollectionDetailsPageContinueCommand.CanExecute(null));
            book.SafeDispose();
        }
    }
}
