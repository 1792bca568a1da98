using BuyerBackend.State;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>The vehicle's page, found by its registration on the Search tab: details, tracking, notes, bids.</summary>
    [Collection(ScreenCollection.Name)]
    public class VehicleScreenTests
    {
        private readonly HostFixture _app;

        public VehicleScreenTests(HostFixture app) => _app = app;

        /// <summary>
        /// Single fails the test at once when no lot or more than one matches.
        /// </summary>
        private Lot Lot(string sale, string lotNumber) => _app.Backend.UnderLock(s => s.Sales.Single(x => x.Code == sale).Lots.Single(l => l.LotNumber == lotNumber));

        [Fact]
        public void VehicleDetails_ShowTheLotFoundByItsRegistration()
        {
            var lot = Lot("NTH-T1", "2");

            // Returns once the page shows the registration, so the details below are read from the
            // loaded page.
            var screen = _app.OpenVehicle(lot.Vrm);

            // Only the start of the description is fixed: make and model followed by a space,
            // whatever comes after.
            Assert.Contains($"vehicle_details_description_text TextView \"{lot.Make} {lot.Model} ", screen);
            Assert.Contains($"vehicle_details_lot_num_text TextView \"{lot.LotNumber}\"", screen);
            // Mileage is grouped by :n0, e.g. 45210 becomes 45,210 in an English culture.
            Assert.Contains($"vehicle_details_mileage_title_textview TextView \"{lot.Mileage:n0} miles", screen);
            Assert.Contains($"view_vehicle_details_element_with_icon_value TextView \"{lot.Colour}\"", screen);
            Assert.Contains($"vehicle_details_capclean_title_textview TextView \"Guide price (clean): £{lot.CapClean:n0}\"", screen);
            Assert.DoesNotContain("\"Congratulations\"", screen);
            // Pairs each label with the value at the same position (Zip drops any surplus of the
            // longer list) and looks values up by label; Single below fails if a label is missing
            // or shown twice.
            var facts = Touch.Values(screen, "view_vehicle_details_element_with_icon_label").Zip(Touch.Values(screen, "view_vehicle_details_element_with_icon_value")).ToLookup(f => f.First, f => f.Second);
            // The MOT date as day/month/year and the log book flag as Present or Not present, in
            // that label order.
            Assert.Equal([lot.MotExpiry.ToString("dd/MM/yyyy"), lot.ServiceHistory, lot.LogBook ? "Present" : "Not present", lot.VatType],
                new[] { "MOT expiry", "Service history", "Log book", "VAT type" }.Select(label => facts[label].Single()));
            // The lot declares nothing; its declarations list its insurance total losses.
            Assert.Equal(lot.TotalLosses.Select(loss => $"Insurance total loss category {loss.Category} on {loss.Date:dd/MM/yy}"), Touch.Values(screen, "reports_header_text_view"));

            // No bid of the buyer's on it yet.
            Assert.Contains("vehicle_details_bid_now_current_bid_my_bid TextView \"No bid placed\"", screen);
            Assert.Contains("place_bid_button Button \"Set maximum proxy bid\"", screen);

            // Each line of the report breakdown counts its own category: the amber items, else the red ones; none when green.
            foreach (var (line, key) in new[] { ("engine", "engine"), ("transmission", "gearbox"), ("fluids", "fluids"), ("lights", "warninglights"), ("others", "other"), ("tyres", "wheel&tyres") })
            {
                // Screen line names and backend finding keys differ, hence the pairs, e.g.
                // transmission reads the gearbox finding; Single needs exactly one finding per
                // key.
                var finding = lot.Findings.Single(f => f.Key == key);
                // Searches only the text after the line's own id, cut at the next line's id. Amber
                // 2 and red 1 expect 2; amber 0 and red 3 expect 3; amber 0 and red 0 expect 0. A
                // line id missing from the screen makes [1] throw.
                Assert.Contains($"firstBadge TextView \"{(finding.Amber > 0 ? finding.Amber : finding.Red)}\"", screen.Split($"assured_report_line_{line} ")[1].Split("assured_report_line_")[0]);
            }
        }

        [Fact]
        public void TrackAndUntrack_FromTheVehiclePage()
        {
            var lot = Lot("NTH-T1", "2");
            _app.OpenVehicle(lot.Vrm);
            // Reads the backend's tracked entries on each call, so the before and after states
            // both come from the store.
            bool Tracked() => _app.Backend.UnderLock(s => _app.User().Tracked.ContainsKey(lot.Vrm));
            var wasTracked = Tracked();

            // The title after the tap names the action now on offer: a lot that was tracked shows
            // Track once untracked.
            var screen = _app.Send("tap track_untrack_button");
            Assert.Contains($"track_untrack_button_title TextView \"{(wasTracked ? "Track" : "Untrack")}\"", screen);
            Assert.NotEqual(wasTracked, Tracked());

            // The second tap restores the starting state, so the test works whichever way the lot
            // started and leaves it as found.
            screen = _app.Send("tap track_untrack_button");
            Assert.Contains($"track_untrack_button_title TextView \"{(wasTracked ? "Untrack" : "Track")}\"", screen);
            Assert.Equal(wasTracked, Tracked());
        }

        [Fact]
        public void TrackedTab_ARowSwipedOpen_IsUntracked()
        {
            _app.SignInHome();
            _app.Send("menu action_tracked");
            // Waits for at least one tracked row; the first row's registration is the one
            // untracked.
            var screen = _app.WaitFor("WatchListVehicleCell_RegistrationNumberTextView");
            var vrm = Touch.Values(screen, "WatchListVehicleCell_RegistrationNumberTextView")[0];
            // The entry's value is kept to put it back unchanged at the end.
            var since = _app.Backend.UnderLock(s => _app.User().Tracked[vrm]);
            Assert.DoesNotContain("WatchListVehicleCell_SwipeRemove", screen);

            // The row's actions show once it is swiped open.
            screen = _app.Send("swipe WatchListVehicleCell_SwipeLayout 0 left");
            Assert.Contains("WatchListVehicleCell_SwipeRemoveText TextView \"Untrack\"", screen);
            // Tapping the first row's remove action untracks it in the backend and drops it from
            // the list.
            screen = _app.Send("tap WatchListVehicleCell_SwipeRemove 0");
            Assert.DoesNotContain(vrm, Touch.Values(screen, "WatchListVehicleCell_RegistrationNumberTextView"));
            Assert.False(_app.Backend.UnderLock(s => _app.User().Tracked.ContainsKey(vrm)));
            // Restores the entry with its saved value in the backend only; the screen is left as
            // it is.
            _app.Backend.UnderLock(s => _app.User().Tracked[vrm] = since);
        }

        [Fact]
        public void VehicleNote_IsSavedAndShownOnThePage_ATooLongOneIsCutToTheMaximum()
        {
            var lot = Lot("NTH-T1", "8");
            _app.OpenVehicle(lot.Vrm);

            _app.Send("tap vehicle_details_add_edit_note");
            _app.Send("type vehicle_note_edit_text Collect on Friday");
            var screen = _app.Send("tap vehicle_note_save_button");
            Assert.Contains("vehicle_details_notes_text TextView \"Collect on Friday\"", screen);
            // Notes are keyed by registration; GetValueOrDefault gives null when the lot has none,
            // which fails the equality.
            Assert.Equal("Collect on Friday", _app.Backend.UnderLock(s => _app.User().Notes.GetValueOrDefault(lot.Vrm)));

            _app.Send("tap vehicle_details_add_edit_note");
            // 501 characters are typed and the field keeps 500, so the limit is pinned to the
            // exact character.
            screen = _app.Send($"type vehicle_note_edit_text {new string('x', 501)}");
            Assert.Contains($"vehicle_note_edit_text EditText \"{new string('x', 500)}\"", screen);
            _app.Send("tap vehicle_note_save_button");
            // The saved note is the cut 500-character text, replacing the first note.
            Assert.Equal(new string('x', 500), _app.Backend.UnderLock(s => _app.User().Notes.GetValueOrDefault(lot.Vrm)));
        }
        [Fact]
        public void UpNext_ListsTrackedLotsOfTodaysSales_AndTheWithdrawnOnesAsWaiting()
        {
            // The user's tracked registrations mapped to their lots, kept when the lot's sale is
            // clocked and held today.
            var today = _app.Backend.UnderLock(s => _app.User().Tracked.Keys.Select(s.LotByVrm).Where(l => l.Sale.Clocked && l.Sale.IsToday).ToList());
            // Sorted because the screen's values are compared sorted.
            var upNext = today.Where(l => l.Status is not ("withdrawn" or "sold")).Select(l => l.Vrm).Order().ToList();
            // Not sorted: with more than one waiting lot, their order must match the screen's.
            var waiting = today.Where(l => l.Status == "withdrawn").Select(l => l.Vrm).ToList();
            _app.SignInHome();

            var screen = _app.Send("menu action_up_next");
            // More than one row is needed for the comparison to check a list rather than a single
            // lot.
            Assert.True(upNext.Count > 1);
            Assert.Equal(upNext, Touch.Values(screen, "WatchListVehicleCell_RegistrationNumberTextView").Order());

            // Tap needs the footer's exact text, e.g. 1 lot waiting when one lot is withdrawn.
            screen = _app.Tap("UpNextVehiclesFooterLotsWaitingInfoTextView", $"{waiting.Count} lot waiting");
            Assert.Equal(waiting, Touch.Values(screen, "WatchListVehicleCell_RegistrationNumberTextView"));

            // A lot of the sale under way enters the live sale, which asks for its terms first.
            _app.Send("back");
            // Back on Up next, the enter button is awaited before it is tapped.
            _app.WaitFor("WatchListVehicleCell_EnterSaleButton");
            _app.Send("tap WatchListVehicleCell_EnterSaleButton");
            _app.WaitFor("activity TermsAndConditionsActivity");
        }

        [Fact]
        public void BuyNow_AsksForTheTerms_AndBuysTheVehicle()
        {
            var lot = Lot("NTH-T1", "3");
            // Terms unaccepted, so buying must pass through the terms screen after the agreement
            // dialog.
            _app.Backend.UnderLock(s => _app.User().TermsAccepted = false);
            _app.OpenVehicle(lot.Vrm);

            var screen = _app.Send("tap vehicle_details_buy_now_button");
            // The confirmation names the buy-now price in whole pounds, e.g. 850000 pence as
            // £8,500.
            Assert.Contains($"textview_conf_buynow_subtitle TextView \"Buy this vehicle for £{lot.BuyNowPence / 100:n0}?\"", screen);
            screen = _app.Send("tap button_buynow_agreement_ok");
            Assert.Contains("activity TermsAndConditionsActivity", screen);
            screen = _app.Send("tap terms_and_conditions_accept_button");
            Assert.Contains("vehicle_details_buy_now_purchases_navigation TextView \"View purchases\"", screen);
            // Buyer?.Email stays null until the purchase goes through, failing the check.
            Assert.Equal(TestBackend.Trader, _app.Backend.UnderLock(s => lot.Buyer?.Email));
            // Accepting the terms on the way is stored for the user.
            Assert.True(_app.Backend.UnderLock(s => _app.User().TermsAccepted));
        }
        [Fact]
        public void ProvisionalBids_ListTheBuyersBids_AndFilterThemByStatus()
        {
            // The trader's provisional bids other than accepted ones, sorted by registration to
            // match the sorted rows below.
            var bids = _app.Backend.UnderLock(s => s.ProvisionalBids.Where(p => p.User.Email == TestBackend.Trader && p.Status != "accepted").OrderBy(p => p.Lot.Vrm).ToList());
            _app.OpenTile("Bids", "\"Provisional bids\"");
            _app.Tap("title", "Provisional bids");

            // Waiting for the first registration means the list has loaded; bids[0] throws before
            // the count check if there are none.
            var screen = _app.WaitFor($"\"{bids[0].Lot.Vrm}\"");
            Assert.True(bids.Count > 1);
            // Registration and price views are paired by position, one pair per row.
            var rows = Touch.Values(screen, "provisional_bid_vehicle_regnumber").Zip(Touch.Values(screen, "provisional_bid_price_value"));
            // Tuples compared in registration order; pence become whole pounds, e.g. 125000 as
            // £1,250.
            Assert.Equal(bids.Select(b => (b.Lot.Vrm, $"£{b.AmountPence / 100:n0}")), rows.OrderBy(r => r.First));

            _app.Send("tap text_label");
            // Tap reads the front layer, so the status facet in the filter sheet is the one
            // tapped.
            _app.Tap("facet_value_name", "Unsuccessful");
            screen = _app.Send("tap bottomButton");
            // bids is already in registration order, so the filtered sequence stays sorted like
            // the screen's values.
            Assert.Equal(bids.Where(b => b.Status == "unsuccessful").Select(b => b.Lot.Vrm), Touch.Values(screen, "provisional_bid_vehicle_regnumber").Order());

            // The help sheet explains provisional bids, a bullet a row.
            Assert.Equal(5, Touch.Values(_app.Send("tap understandingProvisionalsButton"), "uniderstandingProvisionalText").Count);
            // Closing the sheet removes its rows from the screen.
            Assert.DoesNotContain("uniderstandingProvisionalText", _app.Send("tap closeUnderstandingProvisionalButton"));
        }
    }
}
