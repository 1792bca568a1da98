using BuyerBackend.State;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>The sales tab (auction centre over the sale-timeline hub) and the live sale over the bidding socket, its terms viewed and accepted first.</summary>
    [Collection(ScreenCollection.Name)]
    public class SaleScreenTests
    {
        private readonly HostFixture _app;

        public SaleScreenTests(HostFixture app) => _app = app;

        private Sale LiveSale(BackendState s) => s.Sales.Single(x => x.Code == "OL-L1");

        /// <summary>Steps the sale clock until a lot is on sale, with someone other than the trader bidding on it.</summary>
        private Lot LotOnSale()
        {
            for (var i = 0; i < 10 && _app.Backend.UnderLock(s => LiveSale(s).Status != "started" || LiveSale(s).LotPhase == "Hammered"); i++)
                _app.Backend.Engine.Tick();
            var lot = _app.Backend.UnderLock(s => LiveSale(s).CurrentLot);
            if (_app.Backend.UnderLock(s => lot.CurrentBid?.User != null))
                _app.Backend.UnderLock(s => s.PlaceBid(lot, null, BackendState.MinimumBidPence(lot), "Hall"));
            return lot;
        }

        /// <summary>Signs in and opens the sales tab: today's sales.</summary>
        private string OpenSales()
        {
            _app.SignInHome();
            _app.Send("menu action_catalogues");
            return _app.WaitFor("enterSaleButton");
        }

        [Fact]
        public void LiveSale_EnterFromTheSalesTab_BidOnTheLot_SeeTheHammer()
        {
            var lot = LotOnSale();
            var screen = OpenSales();
            _app.Send($"tap enterSaleButton {Touch.Values(screen, "auctionNameTextView").IndexOf("Online Live Sale")}");
            _app.WaitFor("terms_and_conditions_accept_button");
            HostFixture.Shows(_app.Send("tap terms_and_conditions_navigation_button"), "browser http://127.0.0.1:5080/");
            _app.Send("tap terms_and_conditions_accept_button");
            screen = _app.WaitFor($"liVehicleInfoAdapter_descriptionTextView TextView \"{lot.Description}\"");
            Assert.Contains($"sliding_control_text TextView \"Swipe to bid £{_app.Backend.UnderLock(s => BackendState.MinimumBidPence(lot)) / 100:n0}\"", screen);

            _app.Send("swipe sliding_control_text right");
            _app.WaitFor("sliding_text TextView \"You're the highest bidder\"");
            Assert.Equal(_app.User().Id, _app.Backend.UnderLock(s => lot.CurrentBid?.User?.Id));

            while (_app.Backend.UnderLock(s => LiveSale(s).CurrentLot == lot && LiveSale(s).LotPhase != "Hammered"))
                _app.Backend.Engine.Tick();
            var sold = _app.Backend.UnderLock(s => lot.Status) == "sold" ? "Lot sold:" : "Lot sold provisionally:";
            Assert.Contains($"live_sale_message_preview_text_view TextView \"{sold}", _app.WaitFor($"lot {lot.LotNumber},"));
        }

        /// <summary>Entering the sale from here is the live sale's test above.</summary>
        [Fact]
        public void AuctionCentre_TodaysSales_FollowTheLiveLotOverTheHub()
        {
            var screen = OpenSales();
            var today = _app.Backend.UnderLock(s => s.Sales.Where(x => x.IsToday && x.Channel != "fixedprice").OrderBy(x => x.Start).Select(x => x.Name).ToList());
            Assert.Equal(today, Touch.Values(screen, "auctionNameTextView"));

            // The hub tells the branch each time the sale clock moves the live sale to its next lot.
            var before = _app.Backend.UnderLock(s => LiveSale(s).CurrentLot?.LotNumber);
            for (var i = 0; i < 1000 && _app.Backend.UnderLock(s => LiveSale(s).CurrentLot?.LotNumber) is var now && (now == null || now == before); i++)
                _app.Backend.Engine.Tick();
            _app.WaitFor($"Current lot {_app.Backend.UnderLock(s => LiveSale(s).CurrentLot.LotNumber)}\"");
        }

        [Fact]
        public void TomorrowsSale_ItsLotsAndAVendorsLots_AreListedFromTheSalesTab()
        {
            var lots = _app.Backend.UnderLock(s => s.Sales.Single(x => x.Code == "NTH-P2").Lots.Where(BackendState.IsOpen).ToList());
            OpenSales();
            _app.Send("tap tab 1");

            var screen = _app.Send("tap countTextView 0");
            Assert.Contains($"results_count_header_left_label TextView \"{lots.Count} vehicles found\"", screen);
            Assert.Equal(lots.Select(l => l.Vrm).Order(), Touch.Values(screen, "registration_number").Order());

            // Back from the lots, the Sales tab shows the Tomorrow page it left.
            Assert.Matches("tab TabView selected\\s+- TextView \"Tomorrow\"", _app.Send("back"));
            screen = _app.Send("tap multiVendorInfoLayout 0");
            var vendor = Touch.Values(screen, "view_vendors_name_text_view")[0];
            var ofVendor = lots.Where(l => $"{l.Make} Finance" == vendor).Select(l => l.Vrm).Order().ToList();
            screen = _app.Send("tap view_vendors_title_text_view 0");
            Assert.Equal(ofVendor, Touch.Values(_app.WaitFor($"\"{ofVendor.Count} vehicle"), "registration_number").Order());
        }
    }
}
