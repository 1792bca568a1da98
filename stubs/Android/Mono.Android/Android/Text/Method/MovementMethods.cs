// Stand-in for Android.Text.Method's movement and transformation methods (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Text.Method
{
    public partial interface IMovementMethod : IJavaObject
    {
    }

    public partial interface ITransformationMethod : IJavaObject
    {
    }

    public partial class BaseMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public partial class ScrollingMovementMethod : BaseMovementMethod
    {
    }

    /// <summary>Makes a text's clickable spans tappable.</summary>
    public partial class LinkMovementMethod : ScrollingMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
