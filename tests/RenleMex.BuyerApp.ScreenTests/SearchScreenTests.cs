using System.Text.RegularExpressions;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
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

        private int Count(Func<Lot, bool> match) => _app.Read(s => s.Lots.Where(BackendState.IsOpen).Count(match));

        [Fact]
        public void Search_TwoMakesNarrowTheCount_AndTheResultsSortByPrice()
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.WaitFor("showSearchResultsButton");
            _app.TapRow("text_facet_name", "Make");
            _app.WaitFor("text_facet_value_name TextView \"Ford\"");
            _app.TapRow("text_facet_value_name", "BMW");
            _app.TapRow("text_facet_value_name", "Ford");
            _app.Send("tap subscribe_button");

            var count = Count(l => l.Make is "BMW" or "Ford");
            var screen = _app.WaitFor($"showSearchResultsButton Button \"Show {count} vehicles\"");
            Assert.Contains("text_facet_selected_values TextView \"BMW, Ford\"", screen);

            screen = _app.Send("tap showSearchResultsButton");
            Assert.Contains($"results_count_header_left_label TextView \"{count} vehicles found\"", screen);
            var makes = Touch.Values(screen, "make_model");
            Assert.Equal(count, makes.Count);
            Assert.All(makes, m => Assert.Matches("^(BMW|Ford) ", m));

            _app.Send("tap sort_button");
            screen = _app.TapRow("filter_name_text_view", "Price: high to low");
            var prices = Touch.Values(screen, "cap_clean_value").Select(int.Parse).ToList();
            Assert.Equal(count, prices.Count);
            Assert.Equal(prices.OrderByDescending(p => p), prices);
        }

        [Fact]
        public void SavedSearch_IsSavedFromTheResults_ListedAndRun_ARepeatedNameIsRefused()
        {
            _app.SignInHome();
            _app.Send("menu action_search");
            _app.WaitFor("showSearchResultsButton");
            _app.TapRow("text_facet_name", "Make");
            _app.WaitFor("text_facet_value_name TextView \"Toyota\"");
            _app.TapRow("text_facet_value_name", "Toyota");
            _app.Send("tap subscribe_button");
            _app.Send("tap showSearchResultsButton");
            _app.Send("tap searchresults_create_saved_search");

            var taken = _app.Read(s => _app.User().SavedSearches[0].Name);
            var screen = _app.Send($"type savedSearchNameEditText {taken.ToUpperInvariant()}");
            Assert.Contains("saveButton Button \"Save\" disabled", screen);
            _app.Send("type savedSearchNameEditText Toyotas");
            screen = _app.Send("tap saveButton");
            Assert.DoesNotContain("SaveSearchDialogFragment", screen);
            var names = _app.Read(s => _app.User().SavedSearches.Select(x => x.Name).ToList());
            Assert.Contains("Toyotas", names);

            _app.Send("back");
            screen = _app.TapRow(null, $"Saved searches ({names.Count})");
            Assert.Equal(names.Order(), Touch.Values(screen, "name_text_view").Order());
            screen = _app.TapRow("name_text_view", "Toyotas");
            Assert.Contains($"results_count_header_left_label TextView \"{Count(l => l.Make == "Toyota")} vehicles found\"", screen);
        }
    }

    /// <summary>Touches the host's commands leave out: a tap on a row's text (which goes to the row, as on a device) and the keyboard's search key.</summary>
    internal static class Touch
    {
        public static string TapRow(this HostFixture app, string id, string text) => app.OnMainThread(() =>
        {
            var view = Front().First(v => (id == null || v.Id == Id(id)) && v is TextView t && t.Text == text);
            while (view != null && !view.PerformClick() && !Touched(view))
                view = view.Parent as View;
        });

        // A view that takes the finger's down (a swipe row) gets the up too.
        private static bool Touched(View view) => view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0))
            && view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));

        public static string PressSearch(this HostFixture app, string id) =>
            app.OnMainThread(() => ((TextView)Front().First(v => v.Id == Id(id))).OnEditorAction(ImeAction.Search));

        /// <summary>The texts of the views with that id, in the order the screen lists them.</summary>
        public static List<string> Values(string screen, string id) =>
            Regex.Matches(screen, $@"^\s*{id} \w+ ""(.*)""$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

        private static int Id(string name) => Device.Application.Resources.GetIdentifier(name, "id", null);

        // The visible views of the front layer: a popup, else the last dialog, else the activity in front.
        private static IEnumerable<View> Front()
        {
            var root = ListPopupWindow.Showing.LastOrDefault()?.ListView ?? Device.Dialogs.LastOrDefault()?.Window.DecorView ?? Device.TopActivity.Window.DecorView;
            return Visible(root);
        }

        private static IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Visible(group.GetChildAt(i)))
                        yield return child;
        }
    }
}
