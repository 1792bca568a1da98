// Stand-in for AndroidX.CoordinatorLayout.Widget.CoordinatorLayout (see stubs/Android/README.md): a FrameLayout whose children's LayoutParams carry a Behavior.
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.CoordinatorLayout.Widget
{
    public partial class CoordinatorLayout : FrameLayout
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// This stub only holds the behavior and nothing ever calls it, unlike the library's
            /// CoordinatorLayout.
            /// </summary>
            public Behavior Behavior { get; set; }
        }

        public abstract partial class Behavior : Java.Lang.Object
        {
        }
    }
}
