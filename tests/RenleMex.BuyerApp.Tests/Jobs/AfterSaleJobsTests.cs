/*
 * Covers error paths after a sale against the backend: an invoice paid between listing and
 * payment, an unknown postcode in the address lookup, collection picks across a reload, and a user
 * without a CAS account. Backend state is changed under its lock. The invoice is put back in a
 * finally block, and the extra user is added only if absent, so a repeated run doesn't add it
 * twice.
 */
using BuyerBackend.State;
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

        /// <summary>The payment link of an invoice paid meanwhile leads nowhere: the page shows the error that offers a retry, not the CAS account's.</summary>
        [Fact]
        public async Task Payment_OfAnInvoicePaidMeanwhile_ShowsTheErrorThatOffersARetry()
        {
            await _fixture.SignInAsync();
            var sundry = _fixture.Locator.CreateSundryInvoicesViewModel(new SundryInvoicesViewModel.Input());
            sundry.ViewDidLoad();
            // Polls until the list started by ViewDidLoad reaches content.
            await Screen.Until(() => sundry.ListViewState.CurrentState == ViewState.State.Content, "the invoices");
            // Takes the first invoice that has a payment link and finds its backend record by the
            // number with a leading "#", the form the cell shows.
            var cell = sundry.VehicleList.First(c => c.PaymentLink != null);
            var invoice = _fixture.Backend.UnderLock(s => s.Invoices.Single(i => "#" + i.Number == cell.InvoiceNumber));
            // Paying it after it was listed leaves the link taken from the list pointing at an
            // invoice that is already paid.
            _fixture.Backend.UnderLock(s => invoice.Paid = true);
            try
            {
                var payment = _fixture.Locator.CreatePaymentViewModel(new PaymentViewModel.PaymentInput { OpenBankingPaymentUrl = cell.PaymentLink });
                await payment.FetchPaymentLinkAsync();

                Assert.Equal(ViewState.State.Error, payment.ViewState.CurrentState);
                Assert.False(payment.ShouldDisplayCasAccountErrorView);
            }
            finally
            {
                // Restores the invoice so other tests see it unpaid.
                _fixture.Backend.UnderLock(s => invoice.Paid = false);
            }
        }

        /// <summary>A postcode the address lookup doesn't know shows the error without a retry, since trying again won't help.</summary>
        [Fact]
        public async Task AddAddress_AnUnknownPostcode_ShowsTheErrorWithoutARetry()
        {
            await _fixture.SignInAsync();
            // Starts from an empty address book.
            var add = _fixture.Locator.CreateAddAddressViewModel(new AddressBookViewModel.Input { Addresses = new() });

            add.Postcode = "NOT A CODE";
            await add.FetchAddressesAsync();

            Assert.True(add.ShouldDisplayErrorView);
            Assert.False(add.ShouldDisplayTryAgain);
        }

        /// <summary>When the list comes again, e.g. after a booking, the vehicles picked from the old list are no longer picked.</summary>
        [Fact]
        public async Task Collections_TheListComingAgain_DropsThePicksFromTheOldList()
        {
            await _fixture.SignInAsync();
            var collections = _fixture.Locator.CreateCollectionsViewModel();
            collections.NavigationService = Screen.Of<CollectionsViewModel.INavigationService>(out _);
            await collections.FetchCollectionsAsync();
            var eligible = collections.EligibleForCollectionVehiclesViewModel;
            // Selects the first location group and picks its first vehicle, leaving exactly one
            // vehicle selected.
            var site = eligible.DisplayedLocationGroups[0];
            site.Key.GroupSelectedCommand.Execute(null);
            site[0].IsSelected = true;
            Assert.Single(eligible.SelectedVehicles);

            // Fetching again rebuilds the list, so the earlier pick no longer counts as selected.
            await collections.FetchCollectionsAsync();

            Assert.Empty(eligible.SelectedVehicles);
        }

        [Fact]
        public async Task Collections_WithoutACasAccount_OfferToEmailSupportInsteadOfRetrying()
        {
            const string email = "nocas@buyer.example", password = "No-Cas-1";
            _fixture.Backend.UnderLock(s =>
            {
                // The user is added only when absent, since the backend outlives this test in the
                // shared fixture.
                if (s.Users.All(u => u.Email != email))
                    s.Users.Add(new User { Id = "0c6f5e2d-9a41-4b7e-8d35-6e1f2a3b4c55", Email = email, Password = password, Name = "Kim Nocas", Roles = ["tradeuser"], UserType = "trade", Privilege = "Bidder" });
            });
            await _fixture.SignInAsync(email, password);

            var collections = _fixture.Locator.CreateCollectionsViewModel();
            collections.NavigationService = Screen.Of<CollectionsViewModel.INavigationService>(out var screen);
            await collections.FetchCollectionsAsync();
            Assert.Equal(ViewState.State.Error, collections.ViewState.CurrentState);
            Assert.True(collections.ShouldDisplayCasErrorView);
            // In the CAS error state the button leads to emailing support instead of retrying the
            // fetch.
            collections.ErrorButtonTappedCommand.Execute(null);
            Assert.True(screen.Went("NavigateToEmail"));
        }
    }
}
