// Stand-in for Android.Views.InputMethods: there is no soft keyboard, so showing and hiding it do nothing (see stubs/Android/README.md).
using Android.OS;

namespace Android.Views.InputMethods
{
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(View view, ShowFlags flags) => view.IsFocused;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }

    [Flags]
    public enum ShowFlags
    {
        None = 0,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    [Flags]
    public enum ImeAction
    {
        Search = 3,
        Done = 6,
    }
}
