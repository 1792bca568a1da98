// Stand-in for Google.Android.Material.Card.MaterialCardView (see stubs/Android/README.md): a CardView; the app names its namespace but makes none, so none can be made.
using Android.Content;
using Android.Util;

namespace Google.Android.Material.Card
{
    public partial class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        private MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
