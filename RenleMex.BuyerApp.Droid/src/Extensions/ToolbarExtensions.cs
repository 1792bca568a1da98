/*
 * Assigns a view id to a MaterialToolbar's title TextView, which it finds by matching child text
 * against the toolbar's Title.
 */
using Android.Views;
using Android.Widget;
using Google.Android.Material.AppBar;

namespace RenleMex.BuyerApp.Droid.Extensions;

public static class ToolbarExtensions
{
    public static void SetTitleId(this MaterialToolbar self, int id)
    {
        var textView = self.GetTitleTextView();
        if (textView == null)
            return;
        textView.Id = id;
    }

    private static TextView GetTitleTextView(this MaterialToolbar self)
    {
        // Only direct children are scanned, and the first TextView whose text equals Title is
        // used. If none matches, SetTitleId does nothing.
        for (var i = 0; i < self.ChildCount; i++)
        {
            if (self.GetChildAt(i) is TextView titleText && titleText.Text == self.Title)
                return titleText;
        }

        return null;
    }
}
