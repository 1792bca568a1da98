using System.Text.RegularExpressions;

namespace RenleMex.BuyerApp.ScreenTests
{
    /// <summary>What the host's commands leave to the reader of the screen: the texts of a list's views, and which of them shows a text.</summary>
    internal static class Touch
    {
        /// <summary>Taps the view with that id that shows the text (its index read off the front layer of the screen).</summary>
        public static string Tap(this HostFixture app, string id, string text) => app.Send($"tap {id} {Index(app.Screen(), id, text)}");

        /// <summary>The index, among the views with that id on the screen's front layer (which alone takes touches), of the one that shows the text.</summary>
        public static int Index(string screen, string id, string text) =>
            Values(Regex.Split(screen, "^(?=activity |dialog |popup$)", RegexOptions.Multiline)[^1], id).IndexOf(text);

        /// <summary>The texts of the views with that id, in the order the screen lists them.</summary>
        public static List<string> Values(string screen, string id) =>
            Regex.Matches(screen, $@"^\s*{id} \w+ ""(.*)""", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
    }
}
