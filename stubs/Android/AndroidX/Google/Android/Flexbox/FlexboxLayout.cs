// Stand-in for Google.Android.Flexbox.FlexboxLayout (see stubs/Android/README.md): a ViewGroup of wrapped children, not laid out.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Flexbox
{
    public partial class FlexboxLayout : FrameLayout
    {
        public FlexboxLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
