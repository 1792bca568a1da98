// Stand-in for Android.Text.Method's movement methods (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Text.Method
{
    public partial interface IMovementMethod : IJavaObject
    {
    }

    /// <summary>Makes a text's clickable spans tappable.</summary>
    public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
