/*
 * Drives the signed-in trader through the account hub's after-sale tiles and checks each screen
 * against the backend's state, read under its lock. Each test opens a tile through the shared
 * HostFixture and steps through the app with tap, type, link, back and form commands. It compares
 * the values listed on the screen with a query over the same state. Several tests then check that
 * the action changed that state: an invoice now paid, a booking stored or removed, or a delivery
 * saved. Every test starts from the fresh sign-in that OpenTile performs, but the fixture does not
 * undo backend changes between tests.
 */
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Purchases and payment, sundry invoices, claims, collections and deliveries, from the account hub.</summary>
    [Collection(ScreenCollection.Name)]
    public class AfterSaleScreenTests
    {
        /// <summary>
        /// One fixture is shared by the whole collection, so a purchase paid or a booking cancelled
        /// here is still changed for the tests that run after.
        /// </summary>
        private readonly HostFixture _app;

        public AfterSaleScreenTests(HostFixture app) => _app = app;

        [Fact]
        public void Purchases_PayAnInvoiceOnThePaymentPage_ShowsItPaid()
        {
            // OpenTile waits for a registration cell, so the list has loaded before its values are
            // read.
            var screen = _app.OpenTile("Purchases", "RalteMexPurchaseCellRegistrationNumber");
            var vrms = Touch.Values(screen, "RalteMexPurchaseCellRegistrationNumber");
            // The list holds the trader's purchases of the last 30 days, newest first. The query
            // rebuilds that order so Assert.Equal compares them position by position, and an older
            // purchase must not be listed.
            var mine = _app.Backend.UnderLock(s => s.Purchases.Where(p => p.User.Email == TestBackend.Trader && p.Date >= DateTime.UtcNow.AddDays(-30)).OrderByDescending(p => p.Date).Select(p => p.Lot.Vrm).ToList());
            Assert.Equal(mine, vrms);
            // The first row whose badge reads Unpaid. IndexOf gives -1 when no row is unpaid, and
            // vrms[row] on the next line then throws.
            var row = Touch.Values(screen, "RalteMexPurchaseCellInvoiceTypeBadge").IndexOf("Unpaid");
            // The `is var i` pattern always matches, so the tuple is the invoice's number and its
            // unpaid balance in pence.
            var (number, due) = _app.Backend.UnderLock(s => s.Purchases.Single(p => p.Lot.Vrm == vrms[row]).Invoice is var i ? (i.Number, i.UnpaidPence) : default);

            // Its page after the sale offers the one invoice button that fits.
            screen = _app.Send($"tap RalteMexPurchaseCellCardView {row}");
            // The registration on the vehicle's page proves that the row index led to the same
            // purchase.
            Assert.Contains($"vehicle_details_reg_num_text TextView \"{vrms[row]}\"", screen);
            // The pattern matches either button id, and exactly one value, Pay invoice, must be
            // listed for an unpaid purchase.
            Assert.Equal(["Pay invoice"], Touch.Values(screen, "(?:reviewAndPayButton|viewInvoiceButton)"));
            _app.Send("back");
            // Back on the list, the same row's invoice button opens the invoice page.
            screen = _app.Send($"tap RalteMexPurchaseCellViewInvoiceButton {row}");
            Assert.Contains($"invoiceNumberValue TextView \"{number}\"", screen);
            // Pence are shown as pounds with two decimals: 123456 pence becomes 1234.56m and
            // renders as £1,234.56 in a culture that groups with commas.
            Assert.Contains($"outstandingBalanceValue TextView \"£{due / 100m:n2}\"", screen);
            // The second delivery method option (index 1) is chosen before paying.
            _app.Send("tap InvoiceDeliveryMethodTitle 1");
            Assert.Contains($"\"Pay invoice {number}\"", _app.Send("tap payButton"));

            // The list is read again after the form step. The same row index must now read Paid,
            // so paying must not reorder the rows.
            screen = _app.Send("form");
            Assert.Contains("fragment PurchasesFragment", screen);
            Assert.Equal("Paid", Touch.Values(screen, "RalteMexPurchaseCellInvoiceTypeBadge")[row]);
        }

        [Fact]
        public void Claims_ListFilterByType_SeeTheClaimsTasks()
        {
            // Waits for a details button, so the claims list has loaded.
            var screen = _app.OpenTile("Claims", "claimDetailsButton");
            // The trader's claims, newest first, which is the order the list is compared in.
            var mine = _app.Backend.UnderLock(s => s.Claims.Where(c => c.Purchase.User.Email == TestBackend.Trader).OrderByDescending(c => c.CreatedOn).ToList());
            Assert.Equal(mine.Select(c => "Ref: " + c.Number), Touch.Values(screen, "claimedItemReferenceNumber"));
            // Each claim's status is the stage it is at.
            Assert.Equal(_app.Backend.UnderLock(s => mine.Select(c => c.Current.Name).ToList()), Touch.Values(screen, "claimStatusTitle"));

            _app.Send("tap text_label");
            // The facet is found by its title on the current screen, not by a fixed position.
            screen = _app.Send($"tap facet_name {Touch.Values(_app.Screen(), "facet_name").IndexOf("Claim type")}");
            // Both sides are sorted, so the facet values only need to match the distinct claim
            // types as a set.
            Assert.Equal(mine.Select(c => c.Type).Distinct().Order(), Touch.Values(screen, "facet_value_name").Order());
            // -1 here means no Bodywork facet was offered, and the tap gets that index.
            _app.Send($"tap facet_checkbox_overlay {Touch.Values(screen, "facet_value_name").IndexOf("Bodywork")}");
            _app.Send("tap bottomButton");
            // The facet screen's button and then the filter screen's apply button are both tapped
            // before the filtered list is awaited.
            _app.Send("tap generic_sort_filter_layout_apply_filters_button");
            var bodywork = mine.Where(c => c.Type == "Bodywork").ToList();
            // Only Bodywork claims remain, still newest first.
            Assert.Equal(bodywork.Select(c => "Ref: " + c.Number), Touch.Values(_app.WaitFor("claimDetailsButton"), "claimedItemReferenceNumber"));

            screen = _app.Send("tap claimDetailsButton 0");
            Assert.Contains($"txt_claimed_item_reference_number TextView \"Ref: {bodywork[0].Number}\"", screen);
            // The claim's task group titles must equal its groups in their stored order.
            var groups = _app.Backend.UnderLock(s => bodywork[0].Groups.Select(g => g.Name).ToList());
            Assert.Equal(groups, Touch.Values(screen, "taskGroupTitle"));
        }

        [Fact]
        public void SundryInvoices_ListTheDueOnes_CopyOnesNumber_PayItOnThePaymentPage()
        {
            var screen = _app.OpenTile("Sundry invoices", "sundryInvoiceNumberValueTextView");
            // Only the trader's sundry invoices, newest first.
            var mine = _app.Backend.UnderLock(s => s.Invoices.Where(i => i.User.Email == TestBackend.Trader && i.Type == "sundry").OrderByDescending(i => i.Date).ToList());
            Assert.Equal(mine.Select(i => "#" + i.Number), Touch.Values(screen, "sundryInvoiceNumberValueTextView"));

            // Taps the first text that starts with Due. FindIndex returns -1 when none does.
            screen = _app.Send($"tap textView {Touch.Values(screen, "textView").FindIndex(t => t.StartsWith("Due"))}");
            // Filtering keeps the newest-first order of mine, which is the order of the due list
            // on screen.
            var due = _app.Backend.UnderLock(s => mine.Where(i => !i.Paid).ToList());
            Assert.Equal(due.Select(i => "#" + i.Number), Touch.Values(screen, "sundryInvoiceNumberValueTextView"));

            // Because the list is compared by position, due[0] is the invoice in the row tapped.
            screen = _app.Send("tap root 0");
            Assert.Contains($"£{due[0].UnpaidPence / 100m:n2}", screen);
            // Tapping the number in the title copies it.
            Assert.Contains($"clipboard \"{due[0].Number}\"", _app.Send($"link sundry_invoice_number_title {due[0].Number}"));
            Assert.Contains($"\"Pay invoice {due[0].Number}\"", _app.Send("tap sundry_pay_button"));
            screen = _app.Send("form");
            // due[0] is read again under the lock, so Paid reflects the payment just made.
            Assert.True(_app.Backend.UnderLock(s => due[0].Paid));
            // Back on the invoice's page, nothing is left to pay.
            Assert.Contains("sundry_total_due_value TextView \"£0.00\"", screen);
            // With nothing due, the pay button is not on the page at all.
            Assert.DoesNotContain("sundry_pay_button", screen);
        }

        [Fact]
        public void Collections_BookAVehicleWithAnOwnDriver_SeeTheSummary()
        {
            var screen = _app.OpenTile("Collections", "elligibleLocationHeaderLayout");
            screen = _app.Send("tap elligibleLocationHeaderLayout 0");
            // The first eligible vehicle's registration is later matched to the stored booking.
            var vrm = Touch.Values(screen, "registrationNumberTextView")[0];
            _app.Send("tap eligibleVehicleCellBookingButton 0");
            // The collection method is found by its name, not its position.
            _app.Send($"tap collectionMethodNameTextView {Touch.Values(_app.Screen(), "collectionMethodNameTextView").IndexOf("Own driver")}");
            _app.Send("tap continue_button");
            _app.Send("tap booking_details_timeslot_picker_layout");
            // The second day offered, then the second time offered.
            _app.Send("tap pickerDayNumberTextView 1");
            _app.Send("tap pickerTimeTextView 1");
            // The chosen date and time as the details page shows them. This text is split later.
            var slot = Touch.Values(_app.Send("tap confirm_button"), "tv_booking_details_date_time_value")[0];
            // The collector's name is asked for: without it the page stays.
            Assert.Contains("fragment CollectionBookingDetailsFragment", _app.Send("tap booking_details_continue_button"));
            _app.Send("type collectorNameEditText Jo Driver");
            // With a collector name, continuing must reach the confirmation page. Shows fails with
            // the whole screen if it does not, and no method error may be listed.
            Assert.DoesNotContain("tv_collection_method_error_title", HostFixture.Shows(_app.Send("tap booking_details_continue_button"), "fragment CollectionBookingConfirmationFragment"));
            // Both confirmation checkboxes are ticked before continuing.
            _app.Send("tap booking_confirmation_storage_fee_checkbox");
            _app.Send("tap cb_booking_ref_checkbox");

            screen = _app.Send("tap booking_confirmation_continue_button");
            // The last stored booking is taken as the one just made.
            var booking = _app.Backend.UnderLock(s => s.CollectionBookings.Last());
            Assert.Contains($"bookingReferenceTextView TextView \"Booking reference: {booking.Reference}\"", screen);
            // Split(' ', 3) keeps everything after the second space whole: "a b c d" gives a, b
            // and "c d". The summary must show a comma and a space before that last part.
            Assert.Contains($", {slot.Split(' ', 3)[2]}\"", screen);
            Assert.Contains("collectorNameOnTable TextView \"Jo Driver (main collector)\"", screen);
            // Single throws unless the booking holds exactly one vehicle and one agent.
            Assert.Equal((vrm, "Jo Driver"), _app.Backend.UnderLock(s => (booking.Vehicles.Single().Lot.Vrm, booking.Agents.Single().Name)));
            Assert.Contains("fragment CollectionsFragment", _app.Send("tap backToCollectionsButton"));
        }

        [Fact]
        public void Collections_EditABookingsCollector_ThenCancelTheBooking()
        {
            // A trader's booking that starts more than 25 hours from now. First throws when no
            // such booking is stored.
            var booking = _app.Backend.UnderLock(s => s.CollectionBookings.First(b => b.User.Email == TestBackend.Trader && b.Start > DateTime.UtcNow.AddHours(25)));
            var vrm = _app.Backend.UnderLock(s => booking.Vehicles[0].Lot.Vrm);
            // Finds the location header whose description begins with the booking's branch name,
            // or -1 when there is none.
            int Group(string screen) => Touch.Values(screen, "elligibleVehicleDescriptionTextView").FindIndex(t => t.StartsWith(booking.Branch.Name));
            // Pairs two lists by index: the info text at the position of the vehicle's
            // registration.
            string ListedSlot(string screen) => Touch.Values(screen, "bookedVehicleInfoTextView")[Touch.Values(screen, "vehicleRegistrationNumberTextView").IndexOf(vrm)];
            _app.OpenTile("Collections", "tabs_collection");
            // The second tab lists booked vehicles. The first tab, opened at the end, lists the
            // eligible ones.
            var screen = _app.Send("tap tab 1");
            screen = _app.Send($"tap elligibleLocationHeaderLayout {Group(screen)}");
            var oldSlot = ListedSlot(screen);
            screen = _app.Send($"tap manageBookingButton {Touch.Values(screen, "vehicleRegistrationNumberTextView").IndexOf(vrm)}");
            // Both the option and the row are found by their text, so a change in list order does
            // not matter.
            _app.Send($"tap manageCollectionsOptionParentLayout {Touch.Values(screen, "manageOptionTitleTextView").IndexOf("Edit booking")}");
            // Nothing is changed yet: the edit does not go on.
            Assert.Contains("fragment CollectionBookingDetailsFragment", _app.Send("tap booking_details_continue_button"));
            // A later time on the booking's day, so it can still be cancelled.
            var times = Touch.Values(_app.Send("tap booking_details_timeslot_picker_layout"), "pickerTimeTextView");
            // The last time offered on the picker.
            _app.Send($"tap pickerTimeTextView {times.Count - 1}");
            var slot = Touch.Values(_app.Send("tap confirm_button"), "tv_booking_details_date_time_value")[0].Split(' ', 3);
            // Rebuilds the list's form from the picker's three parts: a, b and c become " a b, c".
            // The listed slot must end with this after the edit.
            var newSlot = $" {slot[0]} {slot[1]}, {slot[2]}";
            // The new slot must differ from the old one, or the checks after the edit would prove
            // nothing.
            Assert.DoesNotContain(newSlot, oldSlot);
            _app.Send("type collectorNotesEditText Gate 2");
            _app.Send("tap booking_details_continue_button");
            _app.Send("tap booking_confirmation_storage_fee_checkbox");
            _app.Send("tap cb_booking_ref_checkbox");
            screen = _app.Send("tap booking_confirmation_continue_button");
            Assert.Contains("collectionMethodTextView TextView \"Collection method: Own driver\"", screen);
            Assert.Contains("collectorNotesOnTable TextView \"Gate 2\"", screen);
            // The notes are stored on the booking's first agent.
            Assert.Equal("Gate 2", _app.Backend.UnderLock(s => booking.Agents[0].Notes));

            // The list is fetched again: the old timeslot is gone, the new one listed. The branch
            // open before still counts as open, so its first tap only closes it.
            screen = _app.Send("tap backToCollectionsButton");
            // The old slot text must appear nowhere on the refreshed list.
            Assert.DoesNotContain(oldSlot, screen);
            _app.Send($"tap elligibleLocationHeaderLayout {Group(screen)}");
            screen = _app.Send($"tap elligibleLocationHeaderLayout {Group(screen)}");
            Assert.EndsWith(newSlot, ListedSlot(screen));
            screen = _app.Send($"tap manageBookingButton {Touch.Values(screen, "vehicleRegistrationNumberTextView").IndexOf(vrm)}");
            // The cancel page must name the booking being cancelled.
            screen = _app.Send($"tap manageCollectionsOptionParentLayout {Touch.Values(screen, "manageOptionTitleTextView").IndexOf("Cancel booking")}");
            Assert.Contains($"cancel_booking_reference TextView \"Booking reference: {booking.Reference}\"", screen);
            _app.Send("tap cancel_booking_cancel_button");
            screen = _app.Send("tap tab 0");
            screen = _app.Send($"tap elligibleLocationHeaderLayout {Group(screen)}");
            // Once cancelled, the vehicle is eligible again and is listed under its branch on the
            // first tab.
            Assert.Contains(vrm, Touch.Values(screen, "registrationNumberTextView"));
            Assert.DoesNotContain(booking, _app.Backend.UnderLock(s => s.CollectionBookings.ToList()));
        }

        [Fact]
        public void Deliveries_TheRequestedOnesListed_ThenViewPurchasesFromTheDeliveriesPage()
        {
            var screen = _app.OpenTile("Deliveries", "deliveryEntryTitleTextView");
            // The Requested entry is found by its title.
            screen = _app.Send($"tap deliveryEntryTitleTextView {Touch.Values(screen, "deliveryEntryTitleTextView").IndexOf("Requested")}");
            // Requested means a delivery status of awaitingpayment. The ?. operator makes the
            // status null for purchases with no delivery, so those are left out.
            var requested = _app.Backend.UnderLock(s => s.Purchases.Where(p => p.User.Email == TestBackend.Trader && p.Delivery?.Status == "awaitingpayment").Select(p => p.Lot.Vrm).Order().ToList());
            // Compared sorted, as sets of registrations.
            Assert.Equal(requested, Touch.Values(screen, "deliveryVehicleRegistrationNumberTextView").Order());

            _app.Send("back");
            // The deliveries page's footer button leads to the purchases list.
            Assert.Contains("fragment PurchasesFragment", _app.Send("tap deliveriesFooterButton"));
        }

        [Fact]
        public void Deliveries_AddAnAddressByPostcode_RequestTheDelivery_SeeItRequested()
        {
            var screen = _app.OpenTile("Purchases", "RalteMexPurchaseCellRegistrationNumber");
            // The trader's last purchase with neither a booking nor a delivery. Last throws when
            // none is left, for example after earlier tests have used them.
            var vrm = _app.Backend.UnderLock(s => s.Purchases.Last(p => p.User.Email == TestBackend.Trader && p.Booking == null && p.Delivery == null).Lot.Vrm);
            // The row is found by registration, so the tap opens the chosen purchase.
            _app.Send($"tap RalteMexPurchaseCellViewInvoiceButton {Touch.Values(screen, "RalteMexPurchaseCellRegistrationNumber").IndexOf(vrm)}");
            screen = _app.Send("tap payButton");
            Assert.Contains("currentAddressTextView TextView \"1 Trade Park, Leeds, LS1 4AB\"", screen);
            // The first delivery price, which must change once the new address is chosen.
            var firstPrice = Touch.Values(screen, "deliveryPriceValueTextView")[0];

            _app.Send("tap addAddressButton");
            _app.Send("tap add_address_button");
            // The postcode is typed in lower case without its space. The listed postcodes come
            // back in their formatted form.
            _app.Send("type postCodeEditText m11ae");
            screen = _app.Send("key postCodeEditText search");
            var addresses = Touch.Values(screen, "deliveryAddressValueTextView");
            // The lookup must offer exactly five addresses.
            Assert.Equal(5, addresses.Count);
            Assert.All(Touch.Values(screen, "deliveryAddressPostCodeTextView"), p => Assert.Equal("M1 1AE", p));
            // The third address is chosen; addresses[2] holds its text.
            _app.Send("tap deliveryAddressValueTextView 2");
            screen = _app.Send("tap addAddressButton");
            Assert.Contains($"currentAddressTextView TextView \"{addresses[2]}\"", screen);
            Assert.NotEqual(firstPrice, Touch.Values(screen, "deliveryPriceValueTextView")[0]);

            _app.Send("tap termsConditionsCheckbox");
            // The customer's name and phone are asked for: without them nothing is requested.
            Assert.Contains("fragment BookDeliveryFragment", _app.Send("tap bookDeliveryButton"));
            // The refused request stored no delivery.
            Assert.Null(_app.Backend.UnderLock(s => s.Purchases.Single(p => p.Lot.Vrm == vrm).Delivery));
            _app.Send("type customerNameEditText Alex Trader");
            _app.Send("type phoneNumberEditText 07700900123");
            screen = _app.Send("tap bookDeliveryButton");
            Assert.Contains("deliverySummaryHeaderTitle TextView \"Delivery requested\"", screen);
            Assert.Contains($"deliverySummaryAddress TextView \"{addresses[2]}\"", screen);
            // The stored delivery carries the formatted postcode.
            Assert.Equal("M1 1AE", _app.Backend.UnderLock(s => s.Purchases.Single(p => p.Lot.Vrm == vrm).Delivery.Address.Postcode));
        }
    }
}
