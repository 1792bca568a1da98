using System.Diagnostics;
using System.Reflection;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;
using B = BuyerBackend.State;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>
    /// Vehicle jobs (details, bid now and buy now, proxy and provisional bids, tracking, up next,
    /// notes): each opens the vehicle as a user does, searching its registration, and asserts what
    /// the screens show and what the backend stand-in now holds.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class VehicleJobsTests
    {
        private readonly AppFixture _fixture;
        private readonly IScreens _screens = DispatchProxy.Create<IScreens, Screens>();

        public VehicleJobsTests(AppFixture fixture) => _fixture = fixture;

        private Screens Log => (Screens)(object)_screens;

        [Fact]
        public async Task VehicleDetails_ShowTheLotWithImagesPricesHpiSpecBatteryAndReports()
        {
            await _fixture.SignInAsync();
            var lot = Server(s => s.Lots.First(l => l.Sale.Code.StartsWith("NTH") && B.BackendState.IsOpen(l) && l.FuelType == "Electric" && l.CapClean != null));

            var details = await OpenAsync(lot.Vrm);

            Assert.Equal(lot.Description, details.Description);
            Assert.Equal(" 1/4 ", details.ImageIndexLabel);
            Assert.Contains(details.SpecificationEntries, e => e.EntryValue == lot.FuelType);
            Assert.Equal(string.Format(AppResources.CapCleanLabel, $"£{lot.CapClean}"), details.CapCleanCellTitle);
            details.GuidePricingCommand.Execute(null);
            var prices = _fixture.Locator.CreateVehicleDetailsAllPricesViewModel();
            prices.Input = Log.Last<VehiclePricesViewInput>("NavigateToVehiclePrices");
            Assert.Contains(prices.PricesList.Single(), row => row.PriceValue == $"£{lot.CapClean}");

            Assert.Equal(lot.HpiRating.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), details.HpiRating);
            details.HpiSpecCheckCommand.Execute(null);
            var hpi = _fixture.Locator.CreateVehicleDetailsHpiSpecViewModel();
            hpi.Input = Log.Last<HpiInput>("NavigateToSpecCheck");
            Assert.Equal(MoneyAmountFormatter.FormatMoneyAmount(lot.CapClean + lot.HpiOptionsPrice), hpi.HpiDetailsVehicleTotalPrice);

            Assert.True(details.ShouldDisplayEVBatteryGrade);
            details.ViewEVDetailsCommand.Execute(null);
            var battery = _fixture.Locator.CreateEVBatteryGradeDetailsViewModel(Log.Last<EVBatteryGradeDetailsViewModel.Input>("NavigateToEVDetails"));
            Assert.Single(battery.Grades, g => g.Score != null);

            details.ConditionReportCommand.Execute(null);
            Assert.EndsWith($"/reports/{lot.InventoryId}/condition", Log.Last<VehicleDetailsReportViewInput>("NavigateToReport").ReportUri.AbsoluteUri);
        }

        [Fact]
        public async Task BidNowAndBuyNow_AskForTheTerms_RefuseALowBid_AndBuyTheVehicle()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.BuyNowPence != null);
            var details = await OpenAsync(lot.Vrm);
            Assert.True(details.HasBidNow && details.HasBuyNow);
            Assert.Equal(AppResources.UserBidStatusNoBids, details.CurrentBidStatus);
            var amount = details.BuyingOptionsBidInputViewModel.Amount;
            Assert.Equal(lot.StartPence / 100m, amount);

            var asked = Log.Count("NavigateToTermsAndConditions");
            BidNow(details).OkCommand.Execute(null);
            await AcceptTermsIfAskedAsync(asked, details.BiddingInfoViewModel.OnTermsAndConditionsAccepted,
                () => details.CurrentBidStatus == AppResources.UserBidStatusWithYou);
            Assert.Equal(lot.StartPence, Server(s => lot.CurrentBid.AmountPence));

            // The same amount again is under the next step: the stand-in refuses it.
            details.BuyingOptionsBidInputViewModel.Amount = amount;
            var lowBid = BidNow(details);
            lowBid.OkCommand.Execute(null);
            await Until(() => lowBid.ShouldDisplayError);
            Assert.Single(Server(s => lot.Bids.ToList()));

            details.BuyNowCommand.Execute(null);
            Log.Last<BuyNowConfirmationViewModel>("NavigateToBuyNowConfirmationView").OkCommand.Execute(null);
            await Until(() => details.HasPurchasedWithBuyNow);
            Assert.False(details.HasBuyNow || details.HasBidNow);
            Assert.Equal(AppFixture.Trader, Server(s => lot.Buyer?.Email));
        }

        /// <summary>Rules of the bid-now input: too low, too high and off-step amounts warn and go nowhere.</summary>
        [Fact]
        public async Task BidNow_WarnsOfATooLowTooHighOrOffStepAmount_WithoutSendingIt()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.BuyNowPence != null, 1);
            var details = await OpenAsync(lot.Vrm);
            var input = details.BuyingOptionsBidInputViewModel;
            var (start, step, buyNow) = (input.Amount, input.Increment, lot.BuyNowPence.Value / 100m);

            foreach (var (amount, warning) in new[]
                     {
                         (start - step, AppResources.BidTooLowWarningText),
                         (buyNow, string.Format(AppResources.BidTooHighWarningText, MoneyAmountFormatter.FormatMoneyAmount(buyNow))),
                         (start + step / 2, string.Format(AppResources.InvalidBidWarningText, MoneyAmountFormatter.FormatMoneyAmount(step), MoneyAmountFormatter.FormatMoneyAmount(start + step))),
                     })
            {
                input.Amount = amount;
                details.BidNowCommand.Execute(null);
                Assert.Equal(warning, details.BuyingOptionsBidWarningText);
                Assert.False(details.BidNowCommand.CanExecute(null));
            }
            Assert.Equal(0, Log.Count("NavigateToBidNowConfirmationView"));
            Assert.Empty(Server(s => lot.Bids.ToList()));
        }

        /// <summary>A bid now the stand-in answers without taking it (the terms still need accepting) fetches the bidding info again and closes the bidding view.</summary>
        [Fact]
        public async Task BidNow_NotTaken_FetchesTheBiddingInfoAgain_AndLeavesTheBiddingViewAtNoContent()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.LotNumber == "4");
            var details = await OpenAsync(lot.Vrm);
            var accepted = Server(s => Trader(s).TermsAccepted);
            Server(s => Trader(s).TermsAccepted = false);
            var fetched = new List<string>();
            using var requests = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
                ActivityStopped = request => { lock (fetched) fetched.Add(request.GetTagItem("url.full") as string); },
            };
            ActivitySource.AddActivityListener(requests);
            try
            {
                var bidNow = BidNow(details);
                Assert.Equal(ViewState.State.Content, details.BiddingInfoViewModel.ViewState.CurrentState);
                bidNow.OkCommand.Execute(null);

                await Until(() => details.BiddingInfoViewModel.ViewState.CurrentState == ViewState.State.NoContent);
                lock (fetched)
                    Assert.Single(fetched, url => url.EndsWith($"/inventory/{lot.InventoryId}/biddinginfo"));
                Assert.Empty(Server(s => lot.Bids.ToList()));
            }
            finally
            {
                Server(s => Trader(s).TermsAccepted = accepted);
            }
        }

        [Fact]
        public async Task ProxyBid_IsPlacedEditedAndDeleted_AfterATooLowBidIsRefused()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-P2", l => true);
            var suspended = Lot("NTH-P2", l => l.Changes.Count > 0);
            var details = await OpenAsync(lot.Vrm);
            var otherPage = await OpenAsync(suspended.Vrm);
            var otherBanner = otherPage.ShouldDisplaySuspendedBidsBanner;
            Assert.True(details.ShouldDisplayProxyBiddingSection && details.ProxyBiddingViewState.HasContent);
            Assert.False(details.HasPlacedProxyBid);
            var input = details.ProxyBiddingBidInputViewModel;
            var (start, step) = (lot.StartPence / 100m, input.Increment);

            // Under the starting price: the stand-in refuses it and the page names the minimum.
            input.Amount = start - step;
            var asked = Log.Count("NavigateToTermsAndConditions");
            Confirm(details.ProxyBidCommand);
            var tooLow = string.Format(AppResources.ProxyBidTooLowErrorMessage, MoneyAmountFormatter.FormatMoneyAmount(start));
            await AcceptTermsIfAskedAsync(asked, details.BiddingInfoViewModel.OnTermsAndConditionsAccepted, () => details.ProxyBiddingBidWarningText == tooLow);

            input.Amount = start;
            var snackbars = Log.Count("ShowProxyBidModifiedSnackbar");
            Confirm(details.ProxyBidCommand);
            await Until(() => Log.Count("ShowProxyBidModifiedSnackbar") > snackbars && Server(s => Trader(s).Tracked.ContainsKey(lot.Vrm)));
            Assert.Equal(AppResources.ProxyBidUpdatedSnackbarMessage, Log.Last<string>("ShowProxyBidModifiedSnackbar"));
            Assert.True(details.HasPlacedProxyBid);
            Assert.Equal(string.Format(AppResources.ProxyBidStatusCurrentBid, MoneyAmountFormatter.FormatMoneyAmount(start)), details.ProxyBidStatus);
            Assert.Equal(AppResources.UpdateProxyBidButton, details.ProxyBidButtonTitle);

            input.Amount = start + step;
            snackbars = Log.Count("ShowProxyBidModifiedSnackbar");
            Confirm(details.ProxyBidCommand);
            await Until(() => Log.Count("ShowProxyBidModifiedSnackbar") > snackbars);
            Assert.Equal(lot.StartPence + step * 100, ServerProxyBid(lot).AmountPence);

            snackbars = Log.Count("ShowProxyBidModifiedSnackbar");
            Confirm(details.DeleteProxyBidCommand);
            await Until(() => Log.Count("ShowProxyBidModifiedSnackbar") > snackbars);
            Assert.False(details.HasPlacedProxyBid);
            Assert.Null(ServerProxyBid(lot));
            Assert.Equal(AppResources.ProxyBidDeletedSnackbarMessage, Log.Last<string>("ShowProxyBidModifiedSnackbar"));

            // The bidding service's events reach only the page of their own vehicle.
            Assert.True(otherPage.HasPlacedProxyBid && otherPage.ShouldEnableBidControls);
            Assert.Equal(otherBanner, otherPage.ShouldDisplaySuspendedBidsBanner);
        }

        [Fact]
        public async Task ProxyBidsList_IsFiltered_AndASuspendedBidIsConfirmedAfterItsListingChanges()
        {
            await _fixture.SignInAsync();
            var suspended = Lot("NTH-P2", l => l.Changes.Count > 0);
            var details = await OpenAsync(suspended.Vrm);
            Assert.True(details.ShouldDisplaySuspendedBidsBanner);
            var proxyBids = _fixture.Locator.CreateProxyBidsViewModel(new ProxyBidsViewModel.Input());
            proxyBids.NavigationService = _screens;

            await proxyBids.FetchProxyBidsAsync();
            var mine = Server(s => s.ProxyBids.Where(p => p.User.Email == AppFixture.Trader).Select(p => p.Lot).ToList());
            Assert.Equal(mine.Select(l => l.Vrm).Order(), proxyBids.ProxyBidVehicleCells.Select(c => c.RegistrationNumber).Order());
            Assert.True(mine.Count > 1 && proxyBids.ShouldDisplaySuspendedBidsBanner);
            Assert.Equal(AppResources.SuspendedBidsTitleTextSingular, proxyBids.SuspendedBidsTitleText);

            proxyBids.FilterCommand.Execute(null);
            var filters = _fixture.Locator.CreateFiltersViewModel(Log.Last<ProxyBidsFilterViewModel.BidsFiltersInput>("NavigateToFilters"));
            filters.NavigationService = _screens;
            await filters.FetchFiltersAsync();
            Assert.Contains(filters.FacetViewModels.SelectMany(g => g).OfType<GenericFacetOptionViewModel>(), f => f.Key == "BidStatus");
            filters.OnFiltersApplied("Make", new List<string> { suspended.Make }, 1);
            filters.ApplyFiltersCommand.Execute(null);
            var applied = Log.Args("OnFiltersApplied");
            proxyBids.OnFiltersApplied((Dictionary<string, List<string>>)applied[0], (string)applied[1]);
            var sameMake = mine.Where(l => l.Make == suspended.Make).Select(l => l.Vrm).Order().ToList();
            await Until(() => proxyBids.ViewState.HasContent && proxyBids.ProxyBidVehicleCells.Select(c => c.RegistrationNumber).Order().SequenceEqual(sameMake));

            proxyBids.ViewSuspendedBidsCommand.Execute(null);
            await Until(() => proxyBids.ViewState.HasContent && !proxyBids.ShouldDisplayViewSuspendedBidsButton);
            Assert.Equal(suspended.Vrm, Assert.Single(proxyBids.ProxyBidVehicleCells).RegistrationNumber);
            proxyBids.ProxyBidVehicleCells[0].NavigationButtonCommand.Execute(null);
            var listingChanges = _fixture.Locator.CreateListingChangesViewModel(Log.Last<ListingChangesViewModel.Input>("NavigateToReviewBidPage"));
            listingChanges.NavigationService = _screens;
            Assert.StartsWith("1. Mileage changed from", Assert.Single(listingChanges.ChangeItems).ChangeText);

            var asked = Log.Count("NavigateToTermsAndConditions");
            listingChanges.ConfirmBidCommand.Execute(null);
            await AcceptTermsIfAskedAsync(asked, listingChanges.OnTermsAndConditionsAccepted, () => Log.Count("DismissWithConfirmation") > 0);
            Assert.Equal("active", ServerProxyBid(suspended).Status);
            Assert.False(details.ShouldDisplaySuspendedBidsBanner);
        }

        [Fact]
        public async Task ProvisionalBids_ListTheBuyersBids_AndFilterThemByStatus()
        {
            await _fixture.SignInAsync();
            var bids = Server(s => s.ProvisionalBids.Where(p => p.User.Email == AppFixture.Trader && p.Status != "accepted").Select(p => (p.Lot.Vrm, p.Status)).ToList());
            var provisionals = _fixture.Locator.CreateProvisionalBidsViewModel();
            provisionals.NavigationService = _screens;

            await provisionals.FetchProvisionalBidsAsync();

            Assert.Equal(bids.Select(b => b.Vrm).Order(), provisionals.DisplayedProvisionalBidVehicleCells.Select(c => c.RegistrationNumber).Order());
            provisionals.FilterTappedCommand.Execute(null);
            var counts = Log.Last<ProvisionalBidsFilterViewModelInput>("OnFilterTapped").FacetValues.Select(v => v.Count);
            Assert.Equal(new[] { bids.Count(b => b.Status == "active"), bids.Count(b => b.Status == "unsuccessful") }, counts);
            Assert.DoesNotContain(0, counts);
            provisionals.OnFiltersApplied(new List<string> { AppResources.ProvisionalBidStatusUnsuccessful });
            Assert.Equal(bids.Where(b => b.Status == "unsuccessful").Select(b => b.Vrm).Order(), provisionals.DisplayedProvisionalBidVehicleCells.Select(c => c.RegistrationNumber).Order());
        }

        [Fact]
        public async Task TrackAndUntrack_AVehicle_ShowsItInTheTrackedListUntilUntracked()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.LotNumber == "5");
            var details = await OpenAsync(lot.Vrm);
            Assert.Equal(AppResources.VehicleDetailsTrackButtonTitle, details.TrackUntrackButtonTitle);

            await details.TrackOrUntrackVehicleAsync();
            Assert.Equal(AppResources.VehicleDetailsUntrackButtonTitle, details.TrackUntrackButtonTitle);
            var tracked = _fixture.Locator.CreateTrackedVehiclesViewModel();
            tracked.NavigationService = _screens;
            await tracked.ViewWillAppear();
            var cells = tracked.VehicleGroups.SelectMany(g => g).ToList();
            Assert.Equal(Server(s => Trader(s).Tracked.Keys.Order().ToList()), cells.Select(c => c.RegistrationNumber).Order());
            var cell = cells.Single(c => c.RegistrationNumber == lot.Vrm);
            tracked.SelectedVehicle = cell;
            Assert.Equal(lot.Vrm, Log.Last<VehicleDetailsViewInput>("NavigateToVehicleDetails").RegistrationNumber);

            await cell.UntrackTappedAsync();
            Assert.DoesNotContain(tracked.VehicleGroups.SelectMany(g => g), c => c.RegistrationNumber == lot.Vrm);
            Assert.False(Server(s => Trader(s).Tracked.ContainsKey(lot.Vrm)));
            Assert.Equal(AppResources.VehicleDetailsTrackButtonTitle, details.TrackUntrackButtonTitle);
        }

        [Fact]
        public async Task UpNext_ShowsTrackedLotsOfTodaysSales_AndWithdrawnOnesAsWaiting()
        {
            await _fixture.SignInAsync();
            var today = Server(s => Trader(s).Tracked.Keys.Select(s.LotByVrm).Where(l => l.Sale.Clocked && l.Sale.IsToday).ToList());
            var timeline = today.Where(l => l.Status is not ("withdrawn" or "sold")).Select(l => l.Vrm).Order().ToList();
            var upNext = _fixture.Locator.CreateUpNextVehiclesViewModel();
            upNext.NavigationService = _screens;

            await upNext.ViewWillAppear();
            upNext.ViewWillDisappear();

            Assert.NotEmpty(timeline);
            Assert.Equal(timeline, upNext.VehicleList.Select(c => c.RegistrationNumber).Order());
            Assert.Equal(FooterState.AvailableVehiclesAndLotsWaiting, upNext.FooterState);
            upNext.LotsWaitingCommand.Execute(null);
            Assert.Equal(1, Log.Count("NavigateToLotsWaiting"));
            var lotsWaiting = _fixture.Locator.CreateLotsWaitingViewModel();
            lotsWaiting.NavigationService = _screens;
            Assert.Equal(today.Where(l => l.Status == "withdrawn").Select(l => l.Vrm), lotsWaiting.VehicleList.Select(c => c.RegistrationNumber));
            lotsWaiting.SelectedVehicle = lotsWaiting.VehicleList[0];
            Assert.Equal(lotsWaiting.VehicleList[0].RegistrationNumber, Log.Last<VehicleDetailsViewInput>("NavigateToVehicleDetails").RegistrationNumber);
        }

        [Fact]
        public async Task VehicleNote_IsAddedChangedAndDeleted_AndATooLongNoteIsRefused()
        {
            await _fixture.SignInAsync();
            var lot = Lot("NTH-T1", l => l.LotNumber == "8");
            var details = await OpenAsync(lot.Vrm);
            Assert.False(details.HasNote);

            async Task SaveAsync(string text)
            {
                details.NotesCommand.Execute(null);
                var note = _fixture.Locator.CreateVehicleNoteViewModel();
                note.NavigationService = _screens;
                note.Input = Log.Last<VehicleNoteViewInput>("NavigateToVehicleNote");
                note.CurrentNote = text;
                await note.SaveAsync();
            }
            string ServerNote() => Server(s => Trader(s).Notes.GetValueOrDefault(lot.Vrm));

            await SaveAsync("Check the tyres");
            Assert.Equal("Check the tyres", details.Note);
            await SaveAsync("Tyres replaced");
            Assert.Equal("Tyres replaced", ServerNote());
            Assert.Equal(2, Log.Count("Dismiss"));

            // Longer than the note screen's maximum: the stand-in refuses it and the error dialog offers a retry, declined.
            var dialogs = _fixture.CallsTo("ShowMessage").Count();
            _fixture.Answers["ShowMessage"] = false;
            try
            {
                await SaveAsync(new string('x', _fixture.Locator.CreateVehicleNoteViewModel().MaximumLength + 1));
            }
            finally
            {
                _fixture.Answers["ShowMessage"] = true;
            }
            Assert.Equal(dialogs + 1, _fixture.CallsTo("ShowMessage").Count());
            Assert.Equal(2, Log.Count("Dismiss"));
            Assert.Equal("Tyres replaced", ServerNote());

            await SaveAsync("");
            Assert.False(details.HasNote);
            Assert.Null(ServerNote());
        }

        /// <summary>Searches the registration, as a user does, and opens the one vehicle found.</summary>
        private async Task<VehicleDetailsViewModel> OpenAsync(string vrm)
        {
            var search = _fixture.Locator.CreateSearchVehicleViewModel();
            search.NavigationService = _screens;
            search.SearchBarText = vrm;
            await search.SearchButtonTappedAsync();
            var details = _fixture.Locator.CreateVehicleDetailsViewModel(Log.Last<VehicleDetailsViewInput>("NavigateToVehicleDetails"));
            details.NavigationService = _screens;
            details.BiddingInfoViewModel.NavigationService = _screens;
            await details.ViewWillAppear();
            await Until(() => details.ViewState.HasContent && !details.BuyingOptionsViewState.Loading);
            Assert.Equal(vrm, details.RegistrationNumber);
            return details;
        }

        private BidNowConfirmationViewModel BidNow(VehicleDetailsViewModel details)
        {
            var shown = Log.Count("NavigateToBidNowConfirmationView");
            details.BidNowCommand.Execute(null);
            Assert.Equal(shown + 1, Log.Count("NavigateToBidNowConfirmationView"));
            return Log.Last<BidNowConfirmationViewModel>("NavigateToBidNowConfirmationView");
        }

        /// <summary>Taps the proxy bid's place or delete button, then OK on the confirmation it opens.</summary>
        private void Confirm(GalaSoft.MvvmLight.Command.RelayCommand command)
        {
            var shown = Log.Count("NavigateToBidConfirmationView");
            command.Execute(null);
            Assert.Equal(shown + 1, Log.Count("NavigateToBidConfirmationView"));
            Log.Last<BidConfirmationViewModel>("NavigateToBidConfirmationView").OkCommand.Execute(null);
        }

        /// <summary>
        /// When the step just taken asked for the terms (the trader starts without them), accepts
        /// them on the terms screen and lets the step go on; then waits for its outcome.
        /// </summary>
        private async Task AcceptTermsIfAskedAsync(int asked, Action resume, Func<bool> done)
        {
            await Until(() => done() || Log.Count("NavigateToTermsAndConditions") > asked);
            if (!done())
            {
                var terms = _fixture.Locator.CreateTermsAndConditionsViewModel();
                terms.Input = Log.Last<TermsAndConditionsViewInput>("NavigateToTermsAndConditions");
                terms.NavigationService = _screens;
                terms.AcceptTermsCommand.Execute(null);
                await Until(() => Log.Count("OnTermsAndConditionsSuccessfullyAccepted") > 0);
                resume();
            }
            await Until(done);
        }

        private static async Task Until(Func<bool> done)
        {
            for (var i = 0; i < 500 && !done(); i++)
                await Task.Delay(20);
            Assert.True(done());
        }

        private T Server<T>(Func<B.BackendState, T> read)
        {
            lock (_fixture.Backend.State.Sync)
                return read(_fixture.Backend.State);
        }

        private static B.User Trader(B.BackendState state) => state.Users.Single(u => u.Email == AppFixture.Trader);

        private B.Lot Lot(string sale, Func<B.Lot, bool> where, int index = 0) =>
            Server(s => s.Sales.Single(x => x.Code == sale).Lots.Where(where).ElementAt(index));

        private B.ProxyBid ServerProxyBid(B.Lot lot) =>
            Server(s => s.ProxyBids.SingleOrDefault(p => p.Lot == lot && p.User.Email == AppFixture.Trader));

        /// <summary>The screens these jobs pass through, as the host implements them.</summary>
        public interface IScreens : VehicleDetailsViewModel.INavigationService, IBiddingInfoViewModelVersion.INavigationService,
            SearchVehicleViewModel.INavigationService, TermsAndConditionsViewModel.INavigationService, VehicleNoteViewModel.INavigationService,
            TrackedVehiclesViewModel.INavigationService, UpNextVehiclesViewModel.INavigationService, LotsWaitingViewModel.INavigationService,
            ProxyBidsViewModel.INavigationService, ListingChangesViewModel.INavigationService, GenericSortFilterViewModel.INavigationService,
            ProvisionalBidsViewModel.INavigationService
        {
        }

        /// <summary>Records every navigation callback with its arguments.</summary>
        public class Screens : DispatchProxy
        {
            private readonly List<(string Name, object[] Args)> _calls = new();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                lock (_calls)
                    _calls.Add((method.Name, args));
                return null;
            }

            public int Count(string name)
            {
                lock (_calls)
                    return _calls.Count(c => c.Name == name);
            }

            public object[] Args(string name)
            {
                lock (_calls)
                    return _calls.Last(c => c.Name == name).Args;
            }

            public T Last<T>(string name) => (T)Args(name)[0];
        }
    }
}
