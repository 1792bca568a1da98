// Stand-in for Android.Widget.ImageView and ImageButton: the image set is kept (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class ImageView : View
    {
        public ImageView(Context context) : this(context, null)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Drawable Drawable { get; private set; }

        /// <summary>As Android's ImageView, an id that names no drawable leaves the view without an image (Android logs "Unable to find resource").</summary>
        public virtual void SetImageResource(int resId)
        {
            try
            {
                Drawable = resId == 0 ? null : Context.GetDrawable(resId);
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                Drawable = null;
            }
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));

        public Android.Content.Res.ColorStateList ImageTintList { get; set; }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : this(context, null)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            // Only Clickable is set; Android's ImageButton is also made focusable in its
            // constructor.
            Clickable = true;
        }
    }
}
