using BuyerBackend.State;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class AfterSaleJobsTests
    {
        private readonly AppFixture _fixture;

        public AfterSaleJobsTests(AppFixture fixture) => _fixture = fixture;

        private BackendState State => _fixture.Backend.State;

        private T Read<T>(Func<T> read)
        {
            lock (State.Sync)
                return read();
        }

        /// <summary>The payment link of an invoice paid meanwhile leads nowhere: the page shows the error that offers a retry, not the CAS account's.</summary>
        [Fact]
        public async Task Payment_OfAnInvoicePaidMeanwhile_ShowsTheErrorThatOffersARetry()
        {
            await _fixture.SignInAsync();
            var sundry = _fixture.Locator.CreateSundryInvoicesViewModel(new SundryInvoicesViewModel.Input());
            sundry.ViewDidLoad();
            await Screen.Until(() => sundry.ListViewState.CurrentState == ViewState.State.Content, "the invoices");
            var cell = sundry.VehicleList.First(c => c.PaymentLink != null);
            var invoice = Read(() => State.Invoices.Single(i => "#" + i.Number == cell.InvoiceNumber));
            Read(() => invoice.Paid = true);
            try
            {
                var payment = _fixture.Locator.CreatePaymentViewModel(new PaymentViewModel.PaymentInput { OpenBankingPaymentUrl = cell.PaymentLink });
                await payment.FetchPaymentLinkAsync();

                Assert.Equal(ViewState.State.Error, payment.ViewState.CurrentState);
                Assert.False(payment.ShouldDisplayCasAccountErrorView);
            }
            finally
            {
                Read(() => invoice.Paid = false);
            }
        }

        /// <summary>The timeslot picker as the details page opens it: picks the latest slot it offers and reserves it.</summary>
        private async Task<TimeslotPickerViewModel.TimeslotResult> PickTheLatestSlotAsync(TimeslotPickerViewModel.Input input)
        {
            var picker = _fixture.Locator.CreateCalendarViewModel(input);
            picker.NavigationService = Screen.Of<TimeslotPickerViewModel.INavigationService>(out var pickerScreen);
            await picker.ViewDidLoad();
            picker.SelectedDayViewModel = picker.Days.Last(day => { picker.SelectedDayViewModel = day; return picker.Timeslots.Any(); });
            picker.SelectedTimeslotViewModel = picker.Timeslots.Last();
            picker.ConfirmCommand.Execute(null);
            await Screen.Until(() => pickerScreen.Went("DismissWithTimeslot"), "the reservation");
            return pickerScreen.Arg<TimeslotPickerViewModel.TimeslotResult>("DismissWithTimeslot");
        }

        [Fact]
        public async Task Collections_BookWithDrivers_ThenEditAndCancel()
        {
            await _fixture.SignInAsync();
            var collections = _fixture.Locator.CreateCollectionsViewModel();
            collections.EligibleForCollectionVehiclesViewModel.NavigationService = Screen.Of<EligibleForCollectionVehiclesViewModel.INavigationService>(out var eligibleScreen);
            collections.BookedVehiclesViewModel.NavigationService = Screen.Of<BookedVehiclesViewModel.INavigationService>(out var bookedScreen);
            await collections.FetchCollectionsAsync();
            var eligible = collections.EligibleForCollectionVehiclesViewModel;
            var blackmoor = eligible.DisplayedLocationGroups.Single(g => g.Key.LocationName == "Blackmoor");
            var free = Read(() => State.Purchases.Where(p => p.User.Email == AppFixture.Trader && p.Lot.Sale.Branch.Name == "Blackmoor" && p.Booking == null && p.Delivery == null).Count());
            string Section(int n) => n == 1 ? $"Blackmoor - {AppResources.VehiclesSingularText}" : $"Blackmoor - {n} {AppResources.VehiclesPluralText}";
            Assert.Equal(Section(free), blackmoor.Key.LocationSectionTitle);

            blackmoor.Key.GroupSelectedCommand.Execute(null);
            blackmoor[0].IsSelected = true;
            var vrm = blackmoor[0].RegistrationNumber;
            eligible.BookCollectionCommand.Execute(null);
            var book = _fixture.Locator.CreateBookCollectionViewModel(eligibleScreen.Arg<BookCollectionViewModel.BookCollectionInput>("NavigateToBookCollection"));
            book.NavigationService = Screen.Of<BookCollectionViewModel.INavigationService>(out var bookScreen);
            book.ViewDidLoad();
            await Screen.Until(() => book.ViewState.CurrentState == ViewState.State.Content, "the branch");
            book.CollectionMethodTileTappedCommand.Execute(book.CollectionMethodTiles.Last());
            book.CollectionMethodPageContinueCommand.Execute(null);
            book.SetTimeslotCommand.Execute(null);
            var slot = await PickTheLatestSlotAsync(bookScreen.Arg<TimeslotPickerViewModel.Input>("NavigateToTimeslotPicker"));
            book.UpdateWithTimeslotResult(slot);
            Assert.False(book.CollectionDetailsPageContinueCommand.CanExecute(null));
            book.Drivers[0].Name = "Jo Driver";
            book.AddDriverCommand.Execute(null);
            book.Drivers[1].Name = "Sam Second";
            book.Drivers[1].Email = "sam@trader.co.uk";
            book.CollectionDetailsPageContinueCommand.Execute(null);
            Assert.True(bookScreen.Went("NavigateToBookingConfirmationPage"));
            book.StorageFeesChecked = book.BookingRefChecked = true;
            book.CollectionConfirmationPageContinueCommand.Execute(null);
            await Screen.Until(() => bookScreen.Went("NavigateToSummaryPage"), "the booking");
            book.SafeDispose();
            var reference = bookScreen.Arg<CollectionSummaryViewModel.CollectionSummaryInput>("NavigateToSummaryPage").BookingReference;
            var booking = Read(() => State.CollectionBookings.Single(b => b.Reference == reference));
            Assert.Equal(slot.Timeslot.StartDate.ToUniversalTime(), booking.Start);
            Assert.Equal(new[] { "Jo Driver", "Sam Second" }, Read(() => booking.Agents.Select(a => a.Name).ToList()));

            // Manage the booking: edit its collectors, then cancel it.
            await collections.FetchCollectionsAsync();
            Assert.Equal(Section(free - 1), eligible.DisplayedLocationGroups.Single(g => g.Key.LocationName == "Blackmoor").Key.LocationSectionTitle);
            var booked = collections.BookedVehiclesViewModel.DisplayedLocationGroups.Single(g => g.Key.LocationName == "Blackmoor");
            booked.Key.GroupSelectedCommand.Execute(null);
            booked.Single(c => c.RegistrationNumber == vrm).ManageCollectionsCommand.Execute(null);
            var manage = _fixture.Locator.CreateManageCollectionViewModel(bookedScreen.Arg<ManageCollectionViewModel.ManageCollectionBookingInput>("NavigateToManageCollections"));
            manage.NavigationService = Screen.Of<ManageCollectionViewModel.INavigationService>(out var manageScreen);
            manage.ManageOptions[0].OnSelected();
            var edit = _fixture.Locator.CreateBookCollectionViewModel(manageScreen.Arg<BookCollectionViewModel.BookCollectionInput>("NavigateToEditBooking"));
            edit.NavigationService = Screen.Of<BookCollectionViewModel.INavigationService>(out var editScreen);
            edit.ViewDidLoad();
            await Screen.Until(() => edit.ViewState.CurrentState == ViewState.State.Content && edit.Drivers.Count == 2, "the booking to edit");
            Assert.False(edit.CollectionDetailsPageContinueCommand.CanExecute(null));
            edit.Drivers[0].Notes = "Gate 2";
            edit.CollectionDetailsPageContinueCommand.Execute(null);
            edit.StorageFeesChecked = edit.BookingRefChecked = true;
            edit.CollectionConfirmationPageContinueCommand.Execute(null);
            await Screen.Until(() => editScreen.Went("NavigateToSummaryPage"), "the edited booking");
            Assert.Equal("Gate 2", Read(() => booking.Agents[0].Notes));

            manage.ManageOptions[1].OnSelected();
            var cancel = _fixture.Locator.CreateCancelCollectionBookingViewModel(manageScreen.Arg<CancelCollectionBookingViewModel.CancelCollectionBookingInput>("NavigateToCancelBooking"));
            cancel.NavigationService = Screen.Of<CancelCollectionBookingViewModel.INavigationService>(out var cancelScreen);
            await cancel.OnCancelButtonTapped();
            Assert.True(cancelScreen.Went("DismissScreenWithCancelCollectionStatus"));
            await collections.FetchCollectionsAsync();
            Assert.Equal(Section(free), eligible.DisplayedLocationGroups.Single(g => g.Key.LocationName == "Blackmoor").Key.LocationSectionTitle);
        }

        /// <summary>A postcode the address lookup doesn't know shows the error without a retry, since trying again won't help.</summary>
        [Fact]
        public async Task AddAddress_AnUnknownPostcode_ShowsTheErrorWithoutARetry()
        {
            await _fixture.SignInAsync();
            var add = _fixture.Locator.CreateAddAddressViewModel(new AddressBookViewModel.Input { Addresses = new() });

            add.Postcode = "NOT A CODE";
            await add.FetchAddressesAsync();

            Assert.True(add.ShouldDisplayErrorView);
            Assert.False(add.ShouldDisplayTryAgain);
        }

        [Fact]
        public async Task Collections_WithoutACasAccount_OfferToEmailSupportInsteadOfRetrying()
        {
            const string email = "nocas@buyer.example", password = "No-Cas-1";
            lock (State.Sync)
                if (State.Users.All(u => u.Email != email))
                    State.Users.Add(new User { Id = "0c6f5e2d-9a41-4b7e-8d35-6e1f2a3b4c55", Email = email, Password = password, Name = "Kim Nocas", Roles = ["tradeuser"], UserType = "trade", Privilege = "Bidder" });
            await _fixture.SignInAsync(email, password);

            var collections = _fixture.Locator.CreateCollectionsViewModel();
            collections.NavigationService = Screen.Of<CollectionsViewModel.INavigationService>(out var screen);
            await collections.FetchCollectionsAsync();
            Assert.Equal(ViewState.State.Error, collections.ViewState.CurrentState);
            Assert.True(collections.ShouldDisplayCasErrorView);
            collections.ErrorButtonTappedCommand.Execute(null);
            Assert.True(screen.Went("NavigateToEmail"));
        }
    }
}
