using System.Diagnostics;
using System.Text.RegularExpressions;
using BuyerBackend.State;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Bids: bid now on the vehicle's page (the terms asked for first); proxy bids set, edited, deleted and listed; a suspended one confirmed from its notification.</summary>
    [Collection(ScreenCollection.Name)]
    public class BiddingScreenTests
    {
        private readonly HostFixture _app;

        public BiddingScreenTests(HostFixture app) => _app = app;

        /// <summary>
        /// Single fails the test at once when the sale code or lot number matches none or more than
        /// one; later reads of the returned lot's bid fields are again wrapped in UnderLock.
        /// </summary>
        private Lot Lot(string sale, string lotNumber) => _app.Backend.UnderLock(s => s.Sales.Single(x => x.Code == sale).Lots.Single(l => l.LotNumber == lotNumber));

        [Fact]
        public void BidNow_ATooLowBidIsRefused_TheTermsAreAskedFor_AndTheBidIsPlaced()
        {
            var lot = Lot("NTH-T1", "4");
            // With the terms unaccepted, an accepted bid must pass through the terms screen before
            // it is placed.
            _app.Backend.UnderLock(s => _app.User().TermsAccepted = false);

            // Enters £250 below the starting price in whole pounds: with StartPence 300000 the
            // field gets (300000 - 25000) / 100 = 2750, which the page refuses with its too-low
            // warning.
            EnterAmount((lot.StartPence - 25000) / 100, lot);
            var screen = _app.Send("tap place_bid_button");
            HostFixture.Shows(screen, "vehicle_details_bid_warning TextView \"Your bid is too low.\"");
            // One press of the plus button must bring the amount up to the starting price, since
            // the final checks expect the bid placed at exactly StartPence.
            _app.Send("tap buttonPlus");
            screen = _app.Send("tap place_bid_button");
            HostFixture.Shows(screen, "okButton");
            var fetched = new List<string>();
            // Records the full URL of each HttpClient request that ends while OK is handled;
            // sampling AllData makes the activities record their tags, and the lock guards the
            // list because requests can end on threads other than the test's.
            using (var requests = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
                ActivityStopped = request => { lock (fetched) fetched.Add(request.GetTagItem("url.full") as string); },
            })
            {
                // Registered for this one tap only: disposing the listener at the end of the using
                // block stops the recording, so later requests are not counted.
                ActivitySource.AddActivityListener(requests);
                screen = _app.Send("tap okButton");
            }
            HostFixture.Shows(screen, "activity TermsAndConditionsActivity");
            // The bid not taken (the terms still need accepting) fetches the bidding info again.
            Assert.Single(fetched, url => url.EndsWith($"/inventory/{lot.InventoryId}/biddinginfo"));
            screen = _app.Send("tap terms_and_conditions_accept_button");
            // Accepting the terms completes the pending bid; the page then shows the maximum at
            // the starting price, e.g. £3,000 for StartPence 300000 under :n0 grouping in an
            // English culture.
            HostFixture.Shows(screen, "\"Highest bid\"");
            HostFixture.Shows(screen, $"vehicle_details_bid_now_current_bid_my_bid TextView \"Your maximum proxy bid: £{lot.StartPence / 100:n0}\"");
            // With no bid the ?. yields null, so the equality fails instead of throwing.
            Assert.Equal(lot.StartPence, _app.Backend.UnderLock(s => lot.CurrentBid?.AmountPence));
        }

        [Fact]
        public void ProxyBid_IsSetOnTheVehiclePage_AndListedWithTheOthers()
        {
            var lot = Lot("NTH-P2", "1");
            // Terms already accepted, so OK places the proxy bid with no terms screen between.
            _app.Backend.UnderLock(s => _app.User().TermsAccepted = true);

            EnterAmount(lot.StartPence / 100, lot);
            _app.Send("tap vehicle_details_proxy_bid_button");
            var screen = _app.Send("tap okButton");
            HostFixture.Shows(screen, $"vehicle_details_proxy_bid_status TextView \"Current proxy bid: £{lot.StartPence / 100:n0}\"");
            HostFixture.Shows(screen, "vehicle_details_proxy_bid_button Button \"Update proxy bid\"");
            // The backend must hold exactly one proxy bid on the lot, at the entered pounds
            // converted back to pence.
            Assert.Equal(lot.StartPence, _app.Backend.UnderLock(s => s.ProxyBids.Single(p => p.Lot == lot).AmountPence));

            // All the trader's proxy bids by registration, sorted, including those left by other
            // tests or seeded data, since the list screen shows them all.
            var bids = _app.Backend.UnderLock(s => s.ProxyBids.Where(p => p.User.Email == TestBackend.Trader).Select(p => p.Lot.Vrm).Order().ToList());
            screen = OpenProxyBids(lot.Vrm);
            // More than one bid is needed for the list check to cover more than this lot; the
            // screen text is the failure message.
            Assert.True(bids.Count > 1, screen);
            // Both sides are sorted, so only the set of registrations is compared, not the list's
            // order.
            Assert.Equal(bids, Touch.Values(screen, "proxy_bid_vehicle_registration_number").Order());
        }

        [Fact]
        public void ProxyBid_TypedWithPence_IsPlacedInPounds()
        {
            var lot = Lot("NTH-P2", "6");
            // Clears any proxy bid on this lot so the status and Single below reflect only this
            // placement; the tuple lets two statements run as one lambda expression.
            _app.Backend.UnderLock(s => (_app.User().TermsAccepted = true, s.ProxyBids.RemoveAll(p => p.Lot == lot)));

            _app.OpenVehicle(lot.Vrm);
            _app.Send("tap textViewPLSummary");
            // Typed with a .00 decimal part: the checks below expect it read as pounds, e.g.
            // 2500.00 placing 250000 pence, not a hundred times more.
            _app.Send($"type text_input {lot.StartPence / 100}.00");
            _app.Send("tap modal_submit_button");
            _app.Send("tap vehicle_details_proxy_bid_button");
            var screen = _app.Send("tap okButton");

            HostFixture.Shows(screen, $"vehicle_details_proxy_bid_status TextView \"Current proxy bid: £{lot.StartPence / 100:n0}\"");
            Assert.Equal(lot.StartPence, _app.Backend.UnderLock(s => s.ProxyBids.Single(p => p.Lot == lot).AmountPence));
        }

        [Fact]
        public void ProxyBid_UnderTheStartingPrice_IsRefusedNamingTheMinimum()
        {
            var lot = Lot("NTH-P2", "5");
            // One bid step in whole pounds: the increment at the minimum bid divided by 100 and
            // truncated, e.g. an increment of 10000 pence gives 100.
            var step = BackendState.IncrementPence(BackendState.MinimumBidPence(lot)) / 100;
            _app.Backend.UnderLock(s => (_app.User().TermsAccepted = true, s.ProxyBids.RemoveAll(p => p.Lot == lot)));

            // One step under the starting price, e.g. StartPence 200000 and step 100 give 1900.
            EnterAmount(lot.StartPence / 100 - step, lot);
            _app.Send("tap vehicle_details_proxy_bid_button");
            var screen = _app.Send("tap okButton");

            // The error names the starting price, £2,000 in that example, and the status stays
            // empty.
            HostFixture.Shows(screen, $"vehicle_details_proxy_bid_error_text TextView \"Your bid is too low. The minimum is £{lot.StartPence / 100:n0}.\"");
            HostFixture.Shows(screen, "vehicle_details_proxy_bid_status TextView \"No proxy bid placed\"");
            Assert.False(_app.Backend.UnderLock(s => s.ProxyBids.Any(p => p.Lot == lot)));
        }

        [Fact]
        public void ProxyBid_IsEditedFromTheProxyBidsList()
        {
            var lot = Lot("NTH-P2", "2");
            var step = BackendState.IncrementPence(BackendState.MinimumBidPence(lot)) / 100;
            // Seeds the trader's bid at the starting price directly in the backend, so the list
            // has this lot to edit.
            Bid(lot);

            var screen = OpenProxyBids(lot.Vrm);
            // The row's position among the registrations picks the navigation button with the same
            // index; this relies on one of each per row, in the same order.
            _app.Send($"tap proxy_bid_navigation_button {Touch.Values(screen, "proxy_bid_vehicle_registration_number").IndexOf(lot.Vrm)}");
            // No lot is given, so the amount goes into the field the navigation opened: two steps
            // over the starting price, e.g. 2000 + 2 * 100 = 2200.
            EnterAmount(lot.StartPence / 100 + 2 * step);
            _app.Send("tap vehicle_details_proxy_bid_button");
            screen = _app.Send("tap okButton");

            HostFixture.Shows(screen, $"vehicle_details_proxy_bid_status TextView \"Current proxy bid: £{lot.StartPence / 100 + 2 * step:n0}\"");
            // step is in pounds, so two steps are 200 * step pence: 200000 + 20000 = 220000 in
            // that example.
            Assert.Equal(lot.StartPence + 200 * step, _app.Backend.UnderLock(s => s.ProxyBids.Single(p => p.Lot == lot).AmountPence));
        }

        [Fact]
        public void ProxyBid_IsDeletedOnTheVehiclePage()
        {
            var lot = Lot("NTH-P2", "3");
            // The bid is seeded before the page opens, so the page shows it and offers the delete
            // button.
            Bid(lot);
            _app.OpenVehicle(lot.Vrm);

            _app.Send("tap vehicle_details_proxy_bid_delete_button");
            var screen = _app.Send("tap okButton");

            HostFixture.Shows(screen, "vehicle_details_proxy_bid_status TextView \"No proxy bid placed\"");
            HostFixture.Shows(screen, "vehicle_details_proxy_bid_button Button \"Place proxy bid\"");
            Assert.False(_app.Backend.UnderLock(s => s.ProxyBids.Any(p => p.Lot == lot)));
        }

        [Fact]
        public void ProxyBidsList_IsFilteredByMake()
        {
            // Only lots without listing changes get a bid, so the suspended-bid test's Single over
            // bids on changed lots still finds just one.
            var lots = _app.Backend.UnderLock(s => s.Sales.Single(x => x.Code == "NTH-P2").Lots.Where(l => l.Changes.Count == 0).ToList());
            lots.ForEach(Bid);
            // The make with most of these lots; a tie goes to the first group GroupBy yields, e.g.
            // three lots of make A and two of make B give A.
            var make = lots.GroupBy(l => l.Make).MaxBy(g => g.Count()).Key;
            // The trader's bids on any lot, from any test, since the list being filtered holds
            // them all.
            var bids = _app.Backend.UnderLock(s => s.ProxyBids.Where(p => p.User.Email == TestBackend.Trader).Select(p => p.Lot).ToList());
            var ofMake = bids.Where(l => l.Make == make).Select(l => l.Vrm).Order().ToList();

            OpenProxyBids(lots[0].Vrm);
            _app.Send("tap text_label");
            // Tap reads indexes off the front layer, so the facet in the filter sheet is found,
            // not a view in the list behind it.
            _app.Tap("facet_name", "Make");
            // Waits for the make's facet values to load before one is tapped.
            _app.WaitFor($"facet_value_name TextView \"{make}\"");
            _app.Tap("facet_value_name", make);
            _app.Send("tap bottomButton");
            // The apply button's label carries the count the filter yields; waiting for the
            // expected count checks it before the filter is applied.
            _app.WaitFor($"generic_sort_filter_layout_apply_filters_button Button \"Show {ofMake.Count} results\"");
            var screen = _app.Send("tap generic_sort_filter_layout_apply_filters_button");

            // More than one bid of the make and fewer than all bids, so the filter is shown to
            // narrow a list that really holds several makes.
            Assert.True(ofMake.Count > 1 && bids.Count > ofMake.Count, screen);
            HostFixture.Shows(screen, $"chip_label TextView \"{make}\"");
            Assert.Equal(ofMake, Touch.Values(screen, "proxy_bid_vehicle_registration_number").Order());
        }

        [Fact]
        public void SuspendedBid_NotificationTapped_TheListingChangesAreShown_AndTheBidConfirmed()
        {
            // Exactly one proxy bid in the state must be on a lot whose listing changed; its first
            // change is the one the dialog lists as item 1.
            var bid = _app.Backend.UnderLock(s => s.ProxyBids.Single(p => p.Lot.Changes.Count > 0));
            var change = bid.Lot.Changes[0];
            // Suspended and terms unaccepted, so confirming goes through the terms screen; tuple
            // deconstruction sets both in one lambda.
            _app.Backend.UnderLock(s => (bid.Status, _app.User().TermsAccepted) = ("suspended", false));
            _app.SignInHome();

            var screen = _app.Send($"push notificationtype=SuspendedProxyBid vrm=\"{bid.Lot.Vrm}\" title=\"Proxy bid suspended\" body=\"The listing of {bid.Lot.Vrm} has changed\"");
            // The index of the last line starting "notification " on the screen, taken as the one
            // just pushed; with three notifications listed it is 2.
            var notification = Regex.Matches(screen, "^notification ", RegexOptions.Multiline).Count - 1;
            HostFixture.Shows(screen, $"notification {notification} \"🚫 Proxy bid suspended: The listing of {bid.Lot.Vrm} has changed\"");
            screen = _app.Send($"notification {notification}");
            HostFixture.Shows(screen, "dialog ListingChangesFragment");
            HostFixture.Shows(screen, $"groupTextView TextView \"1. {change.Field} changed from {change.OldValue} to {change.NewValue}\"");

            _app.Send("tap confirmBidButton");
            screen = _app.Send("tap terms_and_conditions_accept_button");
            // Confirming and accepting the terms makes the bid active again and removes the
            // suspended banner.
            HostFixture.Shows(screen, "\"Proxy bid updated\"");
            Assert.DoesNotContain("suspendedBidsBanner", screen);
            Assert.Equal("active", _app.Backend.UnderLock(s => bid.Status));
        }

        /// <summary>Enters the amount (pounds) in the bid amount's field and submits it: on the lot's page, opened first, when a lot is given, else in the field already open.</summary>
        private void EnterAmount(long pounds, Lot openFirst = null)
        {
            // With a lot, OpenVehicle signs in again from a signed-out launch and the price
            // summary is tapped to open the amount field; without one, that field must already be
            // on screen.
            if (openFirst != null)
            {
                _app.OpenVehicle(openFirst.Vrm);
                _app.Send("tap textViewPLSummary");
            }
            // Whole pounds only: the long is written as plain digits with no decimal part.
            _app.Send($"type text_input {pounds}");
            _app.Send("tap modal_submit_button");
        }

        /// <summary>The trader's proxy bid of the lot's starting price, as the test's input to the backend stand-in.</summary>
        private void Bid(Lot lot) => _app.Backend.UnderLock(s =>
        {
            // Under the backend's lock because it changes state the server serves; the terms are
            // accepted so no terms screen interrupts, earlier bids on the lot are removed so the
            // Single lookups find this one, and it expires when the lot's sale ends.
            _app.User().TermsAccepted = true;
            s.ProxyBids.RemoveAll(p => p.Lot == lot);
            s.ProxyBids.Add(new ProxyBid { User = _app.User(), Lot = lot, AmountPence = lot.StartPence, Created = DateTime.UtcNow, Expiry = lot.Sale.End });
        });

        /// <summary>Signs in and opens the proxy bids from the account hub's bids menu; returns the list once it shows the registration.</summary>
        private string OpenProxyBids(string vrm)
        {
            // OpenTile signs in afresh and waits for the Bids tile to show its Proxy bids entry.
            _app.OpenTile("Bids", "\"Proxy bids\"");
            _app.Tap("title", "Proxy bids");
            // Waiting for the registration means the list has loaded at least that row; callers
            // read the registrations from the returned screen.
            return _app.WaitFor($"\"{vrm}\"");
        }
    }
}
