using System.Text.RegularExpressions;
using Android.Host;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>Touches the host's commands leave out: a tap on a row's text (which goes to the row, as on a device), a row swiped away and the keyboard's search key; and the texts of a list's views, read off the screen.</summary>
    internal static class Touch
    {
        public static string TapRow(this HostFixture app, string id, string text) => app.OnMainThread(() =>
        {
            var view = AndroidHost.FrontViews().First(v => (id == null || v.Id == AndroidHost.Id(id)) && v is TextView t && t.Text == text);
            while (view != null && !view.PerformClick() && !Touched(view))
                view = view.Parent as View;
        });

        // A view that takes the finger's down (a swipe row) gets the up too.
        private static bool Touched(View view) => view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0))
            && view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));

        /// <summary>A full swipe to the left across the row with that text; the host measures nothing, so the row gets a phone's width first.</summary>
        public static string SwipeAway(this HostFixture app, string id, string text) => app.OnMainThread(() =>
        {
            var row = AndroidHost.FrontViews().First(v => v.Id == AndroidHost.Id(id) && ((TextView)v).Text == text).Parent as View;
            row.Layout(0, 0, 400, 100);
            foreach (var (action, x) in new[] { (MotionEventActions.Down, 380f), (MotionEventActions.Move, 200f), (MotionEventActions.Move, 20f), (MotionEventActions.Up, 20f) })
                row.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, x, 50, 0));
        });

        public static string PressSearch(this HostFixture app, string id) =>
            app.OnMainThread(() => ((TextView)AndroidHost.FrontViews().First(v => v.Id == AndroidHost.Id(id))).OnEditorAction(ImeAction.Search));

        /// <summary>The texts of the views with that id, in the order the screen lists them.</summary>
        public static List<string> Values(string screen, string id) =>
            Regex.Matches(screen, $@"^\s*{id} \w+ ""(.*)""", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
    }
}
