// Stand-in for Google.Android.Material.AppBar's AppBarLayout and MaterialToolbar (see stubs/Android/README.md).
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.AppBar
{
    public partial class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }
    }

    public partial class MaterialToolbar : AndroidX.AppCompat.Widget.Toolbar
    {
        public MaterialToolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
