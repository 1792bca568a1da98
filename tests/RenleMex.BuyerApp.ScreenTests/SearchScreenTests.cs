/*
 * Checks the Search tab, the home screen's search and saved searches against counts and
 * registrations computed from the backend's open lots. Count and Vrms apply a predicate, under the
 * backend lock, to the lots BackendState.IsOpen keeps. Each expected number therefore comes from
 * the same state the app reads. Tests then wait for a button or header whose text holds that
 * number. Facets are chosen through ChooseMakes or by direct taps. The saved-search tests change
 * the user's SavedSearches list under the lock and read it back to check what the app saved or
 * deleted.
 */
using BuyerBackend.State;
using Xunit;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Search with facets, results with sort, saved searches: from the Search tab.</summary>
    [Collection(ScreenCollection.Name)]
    public class SearchScreenTests
    {
        private readonly HostFixture _app;

        public SearchScreenTests(HostFixture app) => _app = app;

        /// <summary>
        /// The number of open lots that match. Tests build the expected button and header texts
        /// from it.
        /// </summary>
        private int Count(Func<Lot, bool> match) => _app.Backend.UnderLock(s => s.Lots.Where(BackendState.IsOpen).Count(match));

        /// <summary>
        /// Sorted registrations. They are compared with sorted screen values, so row order does not
        /// matter.
        /// </summary>
        private List<string> Vrms(Func<Lot, bool> match) => _app.Backend.UnderLock(s => s.Lots.Where(BackendState.IsOpen).Where(match).Select(l => l.Vrm).Order().ToList());

        /// <summary>Signs in and picks the makes on the Search tab's make screen, once it lists the last of them.</summary>
        private void ChooseMakes(params string[] makes)
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            // Waits for the results button, so the facets are listed before any tap.
            _app.WaitFor("showSearchResultsButton");
            _app.Tap("text_facet_name", "Make");
            // makes[^1] is the last make given. Waiting for it means the list is filled before the
            // taps, and calling with no makes throws here.
            _app.WaitFor($"text_facet_value_name TextView \"{makes[^1]}\"");
            foreach (var make in makes)
                _app.Tap("text_facet_value_name", make);
            // The chosen makes are confirmed with this button.
            _app.Send("tap subscribe_button");
        }

        [Fact]
        public void Search_TwoMakesNarrowTheCount_AndTheResultsSortByPrice()
        {
            ChooseMakes("BMW", "Ford");

            // The `or` pattern matches a lot whose make is either of the two.
            var count = Count(l => l.Make is "BMW" or "Ford");
            var screen = _app.WaitFor($"showSearchResultsButton Button \"Show {count} vehicles\"");
            Assert.Contains("text_facet_selected_values TextView \"BMW, Ford\"", screen);

            // The make screen again: every make is offered, the two chosen ones counted on its reset button.
            _app.Tap("text_facet_name", "Make");
            // The reset label counts the two selected makes.
            screen = _app.WaitFor("yearOptionsClear TextView \"Reset all (2)\"");
            // Every distinct make among the open lots must be offered, compared sorted.
            Assert.Equal(_app.Backend.UnderLock(s => s.Lots.Where(BackendState.IsOpen).Select(l => l.Make).Distinct().Order().ToList()), Touch.Values(screen, "text_facet_value_name").Order());
            _app.Send("back");

            screen = _app.Send("tap showSearchResultsButton");
            Assert.Contains($"results_count_header_left_label TextView \"{count} vehicles found\"", screen);
            var makes = Touch.Values(screen, "make_model");
            Assert.Equal(count, makes.Count);
            // Each make_model value must begin with one of the two makes followed by a space.
            Assert.All(makes, m => Assert.Matches("^(BMW|Ford) ", m));
            // Mileage with its warranty (nothing when warranted, NW when not, Unk with no reading) and the buy-now prices.
            var lots = _app.Backend.UnderLock(s => s.Lots.Where(BackendState.IsOpen).Where(l => l.Make is "BMW" or "Ford").ToList());
            // The second space-separated word of each mileage value is compared per lot with Unk,
            // empty or NW. "x NW" gives NW, and "x " gives the empty word.
            Assert.Equal(lots.Select(l => l.Mileage == null ? "Unk" : l.MileageWarranted ? "" : "NW").Order(), Touch.Values(screen, "mileage_value").Select(m => m.Split(' ')[1]).Order());
            // Only lots with a buy-now price are listed, each in pounds with no decimals.
            Assert.Equal(lots.Where(l => l.BuyNowPence != null).Select(l => $"£{l.BuyNowPence / 100:n0}").Order(), Touch.Values(screen, "buy_now_value").Order());

            _app.Send("tap sort_button");
            screen = _app.Tap("filter_name_text_view", "Price: high to low");
            // Parses pound values in the en-GB currency style, so "£12,345" gives 12345.
            var prices = Touch.Values(screen, "cap_clean_value").Select(p => int.Parse(p, System.Globalization.NumberStyles.Currency, new System.Globalization.CultureInfo("en-GB"))).ToList();
            Assert.Equal(count, prices.Count);
            // The prices must not increase down the list; equal prices may come in any order.
            Assert.Equal(prices.OrderByDescending(p => p), prices);
        }

        [Fact]
        public void SavedSearch_IsSavedFromTheResults_ListedAndRun_ARepeatedNameIsRefused()
        {
            ChooseMakes("Toyota");
            _app.Send("tap showSearchResultsButton");
            _app.Send("tap searchresults_create_saved_search");

            // The name of the user's first saved search, so the user must already have at least
            // one.
            var taken = _app.Backend.UnderLock(s => _app.User().SavedSearches[0].Name);
            // The Save button stays disabled for the name in upper case, so a repeated name is
            // refused whatever its case.
            var screen = _app.Send($"type savedSearchNameEditText {taken.ToUpperInvariant()}");
            Assert.Contains("saveButton Button \"Save\" disabled", screen);
            _app.Send("type savedSearchNameEditText Toyotas");
            screen = _app.Send("tap saveButton");
            // The dialog closes once the new name is saved.
            Assert.DoesNotContain("SaveSearchDialogFragment", screen);
            var names = _app.Backend.UnderLock(s => _app.User().SavedSearches.Select(x => x.Name).ToList());
            Assert.Contains("Toyotas", names);

            _app.Send("back");
            // The tab header counts every saved search of the user, the new one included.
            screen = HostFixture.Shows(_app.Send("tap tab 1"), $"\"Saved searches ({names.Count})\"");
            Assert.Equal(names.Order(), Touch.Values(screen, "name_text_view").Order());
            screen = _app.Tap("name_text_view", "Toyotas");
            Assert.Contains($"results_count_header_left_label TextView \"{Count(l => l.Make == "Toyota")} vehicles found\"", screen);
            // A search run from the saved list cannot be saved again: its save icon is disabled.
            Assert.Contains("searchresults_create_saved_search ImageView disabled", screen);
        }

        [Fact]
        public void HomeSearch_EachVehicleTypeNarrowsTheCount_ThenAMakeAndAModel_AndOpenTheResults()
        {
            _app.SignInHome();
            // Each tuple holds a button id part, the label shown, and the expected search text
            // built from the matching count. Cars come last, so the later steps start from cars.
            foreach (var (button, type, count) in new[] { ("motorbike", "Motorbikes", $"Search {Count(l => l.VehicleType == "Motorcycle")} motorbikes"),
                ("caravan_and_motorhome", "Caravans & Motorhomes", $"Search {Count(l => l.VehicleType == "Motorhome")} caravans and motorhomes"),
                ("lcv", "LCV", $"Search {Count(l => l.VehicleType == "Van")} vans"), ("car", "Cars", $"Search {Count(l => l.VehicleType == "Car")} cars") })
            {
                var shown = _app.Send($"tap fragment_main_vehicle_types_{button}_button");
                Assert.Contains($"home_screen_vehicle_type_value TextView \"{type}\"", shown);
                Assert.Contains($"home_screen_search_button MaterialButton \"{count}\"", shown);
            }

            _app.Send("tap home_screen_make_value_text_view");
            _app.WaitFor("text_facet_value_name TextView \"Ford\"");
            _app.Tap("text_facet_value_name", "Ford");
            _app.Send("tap subscribe_button");
            // Choosing Ford narrows the car count.
            _app.WaitFor($"home_screen_search_button MaterialButton \"Search {Count(l => l.VehicleType == "Car" && l.Make == "Ford")} cars\"");

            _app.Send("tap home_screen_model_value_text_view");
            _app.WaitFor("text_facet_value_name TextView \"Fiesta\"");
            _app.Tap("text_facet_value_name", "Fiesta");
            _app.Send("tap subscribe_button");
            // The same predicate gives both the expected count and the expected registrations.
            Func<Lot, bool> fiestas = l => l.VehicleType == "Car" && l.Make == "Ford" && l.Model == "Fiesta";
            var screen = _app.WaitFor($"home_screen_search_button MaterialButton \"Search {Count(fiestas)} cars\"");
            Assert.Contains("home_screen_model_value_text_view TextView \"Fiesta\"", screen);

            _app.Send("tap home_screen_search_button");
            // Waits for the results header, then compares the registrations sorted.
            Assert.Equal(Vrms(fiestas), Touch.Values(_app.WaitFor("vehicles found"), "registration_number").Order());
        }

        [Fact]
        public void SearchByText_ThatNothingMatches_SaysSo()
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.Send("type search_vehicle_edit_text Lamborghini");

            var screen = _app.Send("key search_vehicle_edit_text search");

            // A text that matches no lot keeps the app on the search page and shows the error.
            Assert.Contains("ErrorTextView TextView \"No vehicles match that registration.\"", screen);
            Assert.Contains("fragment SearchVehicleFragment", screen);
        }

        [Fact]
        public void Results_OfMoreThanAPage_AreAllListedAsTheListScrollsToItsEnd()
        {
            var all = Count(l => true);
            // Stops early when there are 20 open lots or fewer, since a single page would prove
            // nothing.
            Assert.True(all > 20, "The results fit on one page (20).");
            _app.SignInHome();
            _app.Send("menu action_search");
            // With no facet chosen, the button counts every open lot.
            _app.WaitFor($"showSearchResultsButton Button \"Show {all} vehicles\"");

            // The host lays out every row, so the last row of each page is bound, as scrolling to the end binds it.
            _app.Send("tap showSearchResultsButton");
            // Waits for the last row, at index all - 1: with 25 lots that is row 24.
            var screen = _app.WaitFor($"row {all - 1}");
            Assert.Equal(Vrms(l => true), Touch.Values(screen, "registration_number").Order());
        }

        [Fact]
        public void EditFilters_FromTheResultsOfATextSearch_ABodyTypeNarrowsThem()
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.Send("type search_vehicle_edit_text Ford");
            _app.Send("key search_vehicle_edit_text search");
            // The text search is expected to find the lots whose description contains Ford.
            var fords = Count(l => l.Description.Contains("Ford"));
            _app.WaitFor($"results_count_header_left_label TextView \"{fords} vehicles found\"");

            _app.Send("tap text_label");
            _app.WaitFor("text_facet_name TextView \"Body type\"");
            _app.Tap("text_facet_name", "Body type");
            _app.WaitFor("text_facet_value_name TextView \"Hatchback\"");
            _app.Tap("text_facet_value_name", "Hatchback");
            _app.Send("tap subscribe_button");
            // A lot must match both the text and the body type.
            var hatchbacks = Count(l => l.Description.Contains("Ford") && l.BodyType == "Hatchback");
            _app.WaitFor($"showSearchResultsButton Button \"Show {hatchbacks} vehicles\"");

            _app.Send("tap showSearchResultsButton");
            var screen = _app.WaitFor($"results_count_header_left_label TextView \"{hatchbacks} vehicles found\"");
            Assert.Equal(Vrms(l => l.Description.Contains("Ford") && l.BodyType == "Hatchback"), Touch.Values(screen, "registration_number").Order());
        }

        [Fact]
        public void RangeAndCheckBoxFacets_MileageUpTo40000_AndABatteryReport_NarrowTheCount()
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.WaitFor("showSearchResultsButton");

            _app.Tap("text_facet_name", "Mileage");
            // Sets the upper end of the mileage range. The picker's apply button and then the
            // facet screen's apply button are tapped.
            _app.Tap("left_text_view", "to");
            _app.Tap("text_facet_value_name", "40,000 miles");
            _app.Send("tap buttonApply");
            _app.Send("tap applyButton");
            // A lot with no mileage counts as 0 and so is included.
            Func<Lot, bool> chosen = l => (l.Mileage ?? 0) <= 40000;
            var screen = _app.WaitFor($"showSearchResultsButton Button \"Show {Count(chosen)} vehicles\"");
            // The range is shown from 0 miles up to the chosen bound.
            Assert.Contains("text_facet_selected_values TextView \"0 miles - 40,000 miles\"", screen);

            _app.Tap("text_facet_name", "Battery grade");
            _app.WaitFor("FacetValueTextView TextView \"Battery health report\"");
            _app.Tap("FacetValueTextView", "Battery health report");
            _app.Send("tap applyButton");
            // The battery report option is expected to keep only electric lots among those already
            // chosen.
            _app.WaitFor($"showSearchResultsButton Button \"Show {Count(l => chosen(l) && l.FuelType == "Electric")} vehicles\"");
        }

        [Fact]
        public void SavedSearch_SwipedAway_IsDeleted()
        {
            var user = _app.User();
            var vans = new SavedSearch("ss-vans", "Vans", "VehicleType=LCV", false);
            var gone = new SavedSearch("ss-gone", "Estates", "BodyType=Estate", false);
            // Two searches are added to the user's list under the lock before signing in, so the
            // app lists them.
            _app.Backend.UnderLock(s => user.SavedSearches.AddRange([vans, gone]));
            _app.SignInHome();
            _app.Send("menu action_search");
            // names also holds any searches saved by earlier tests.
            var names = _app.Backend.UnderLock(s => user.SavedSearches.Select(x => x.Name).ToList());
            var screen = _app.Send("tap tab 1");
            Assert.Contains("name_text_view TextView \"Vans\"", screen);

            // Touch.Index finds the row of the search to swipe.
            screen = _app.Send($"swipe name_text_view {Touch.Index(screen, "name_text_view", "Vans")} left");
            Assert.DoesNotContain("\"Vans\"", screen);
            Assert.Equal(names.Where(n => n != "Vans").Order(), Touch.Values(screen, "name_text_view").Order());
            // The header count drops by one.
            Assert.Contains($"\"Saved searches ({names.Count - 1})\"", screen);
            // The swipe removed the search from the backend's list as well.
            Assert.DoesNotContain(vans, _app.Backend.UnderLock(s => user.SavedSearches.ToList()));

            // One already gone from the server can't be deleted: the snackbar says so.
            _app.Backend.UnderLock(s => user.SavedSearches.Remove(gone));
            // Estates is still listed in the app but no longer stored, so deleting it fails.
            screen = _app.Send($"swipe name_text_view {Touch.Index(screen, "name_text_view", "Estates")} left");
            // The error text is compared with the app's own resource string, not a copy of it.
            Assert.Contains($"message_label TextView \"{RenleMex.BuyerApp.Core.Resx.AppResources.DeleteSavedSearchError}\"", screen);
        }
    }
}
