using Android.Text;

namespace RenleMex.BuyerApp.Droid.Helpers;

public static class HtmlCompat
{
    public static ISpanned FromHtml(string? text)
    {
        // This prevents a crash if argument is null
        text ??= string.Empty;

        // Legacy mode follows the older Html.fromHtml behaviour.
        return Html.FromHtml(text, FromHtmlOptions.ModeLegacy)!;
    }
}
