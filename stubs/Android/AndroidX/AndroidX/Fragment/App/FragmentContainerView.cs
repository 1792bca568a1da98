// Stand-in for AndroidX.Fragment.App.FragmentContainerView (see stubs/Android/README.md): a plain FrameLayout to hold fragments' views.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    public sealed partial class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
