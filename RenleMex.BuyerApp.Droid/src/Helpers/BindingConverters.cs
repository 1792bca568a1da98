/*
 * Maps a bool to view visibility: false gives Invisible, which keeps the view's layout space, or
 * Gone, which removes it; true gives Visible.
 */
using Android.Views;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class BindingConverters
{
    public static ViewStates VisibilityInvisibleConverter(bool valueToConvert)
    {
        if (!valueToConvert)
            return ViewStates.Invisible;
        return ViewStates.Visible;
    }

    public static ViewStates VisibilityGoneConverter(bool valueToConvert)
    {
        if (!valueToConvert)
            return ViewStates.Gone;
        return ViewStates.Visible;
    }
}
