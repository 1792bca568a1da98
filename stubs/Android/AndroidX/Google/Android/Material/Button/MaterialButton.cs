// Stand-in for Google.Android.Material.Button.MaterialButton (see stubs/Android/README.md): a button that keeps its icon.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidX.AppCompat.Widget;

namespace Google.Android.Material.Button
{
    public partial class MaterialButton : AppCompatButton
    {
        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The icon is only kept here, while Material's button draws it beside its text.
        /// </summary>
        public Drawable Icon { get; set; }

        public void SetIconResource(int iconResourceId) => Icon = iconResourceId == 0 ? null : Context.GetDrawable(iconResourceId);
    }
}
