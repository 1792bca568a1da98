using BuyerBackend.State;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Bids from the vehicle's page: bid now (the terms asked for first) and the maximum proxy bid.</summary>
    [Collection(ScreenCollection.Name)]
    public class BiddingScreenTests
    {
        private readonly HostFixture _app;

        public BiddingScreenTests(HostFixture app) => _app = app;

        private Lot Lot(string sale, string lotNumber) => _app.Read(s => s.Sales.Single(x => x.Code == sale).Lots.Single(l => l.LotNumber == lotNumber));

        private string Open(string vrm)
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.Send($"type search_vehicle_edit_text {vrm}");
            _app.PressSearch("search_vehicle_edit_text");
            return _app.WaitFor($"vehicle_details_reg_num_text TextView \"{vrm}\"");
        }

        [Fact]
        public void BidNow_ATooLowBidIsRefused_TheTermsAreAskedFor_AndTheBidIsPlaced()
        {
            var lot = Lot("NTH-T1", "4");
            _app.Read(s => _app.User().TermsAccepted = false);
            Open(lot.Vrm);

            _app.Send("tap textViewPLSummary");
            _app.Send($"type text_input {(lot.StartPence - 25000) / 100}");
            _app.Send("tap modal_submit_button");
            var screen = _app.Send("tap place_bid_button");
            HostFixture.Shows(screen, "vehicle_details_bid_warning TextView \"Your bid is too low.\"");
            _app.Send("tap buttonPlus");
            screen = _app.Send("tap place_bid_button");
            HostFixture.Shows(screen, "okButton");
            screen = _app.Send("tap okButton");
            HostFixture.Shows(screen, "activity TermsAndConditionsActivity");
            screen = _app.Send("tap terms_and_conditions_accept_button");
            HostFixture.Shows(screen, "\"Highest bid\"");
            Assert.Equal(lot.StartPence, _app.Read(s => lot.CurrentBid?.AmountPence));
        }

        [Fact]
        public void ProxyBid_IsSetOnTheVehiclePage_AndListedWithTheOthers()
        {
            var lot = Lot("NTH-P2", "1");
            _app.Read(s => _app.User().TermsAccepted = true);
            Open(lot.Vrm);

            // The amount steps up from one increment to the starting price.
            var screen = _app.Screen();
            for (var i = 0; i < 100 && !screen.Contains($"textViewPLSummary TextView \"£{lot.StartPence / 100:n0}\""); i++)
                screen = _app.Send("tap buttonPlus 1");
            _app.Send("tap vehicle_details_proxy_bid_button");
            screen = _app.Send("tap okButton");
            HostFixture.Shows(screen, $"vehicle_details_proxy_bid_status TextView \"Current proxy bid: £{lot.StartPence / 100:n0}\"");
            HostFixture.Shows(screen, "vehicle_details_proxy_bid_button Button \"Update proxy bid\"");
            Assert.Equal(lot.StartPence, _app.Read(s => s.ProxyBids.Single(p => p.Lot == lot).AmountPence));

            var bids = _app.Read(s => s.ProxyBids.Where(p => p.User.Email == HostFixture.Trader).Select(p => p.Lot.Vrm).Order().ToList());
            _app.Send("menu raltemex");
            var hub = _app.WaitFor("RalteMexDashboardUiTitle TextView \"Bids\"");
            _app.Send($"tap RalteMexDashboardTileCardView {Touch.Values(hub, "RalteMexDashboardUiTitle").IndexOf("Bids")}");
            _app.WaitFor("\"Proxy bids\"");
            _app.TapRow(null, "Proxy bids");
            screen = _app.WaitFor($"\"{lot.Vrm}\"");
            Assert.True(bids.Count > 1, screen);
            Assert.Equal(bids, Touch.Values(screen, "proxy_bid_vehicle_registration_number").Order());
        }
    }
}
