// Stand-in for Google.Android.Material.Card.MaterialCardView (see stubs/Android/README.md): a CardView.
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.Card
{
    public partial class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context)
        {
        }

        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected MaterialCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
