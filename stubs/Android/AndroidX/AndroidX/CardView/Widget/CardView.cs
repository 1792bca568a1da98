// Stand-in for AndroidX.CardView.Widget.CardView (see stubs/Android/README.md): a FrameLayout.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    public partial class CardView : FrameLayout
    {
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
