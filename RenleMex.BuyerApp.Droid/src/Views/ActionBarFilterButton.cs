/*
 * Clickable action-bar control that shows a text label beside an image, both taken from an
 * inflated layout. Each constructor runs Initialize, so Title and SetImageResource can be used
 * right after construction.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AResource = Android.Resource;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class ActionBarFilterButton : LinearLayout
    {
        private TextView _textView;
        private ImageView _imageView;

        public ActionBarFilterButton(Context context) : base(context)
        {
            Initialize();
        }

        public ActionBarFilterButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ActionBarFilterButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public string Title
        {
            get => _textView.Text;
            set => _textView.Text = value;
        }

        public void SetImageResource(int resourceId)
        {
            _imageView.SetImageResource(resourceId);
        }

        /// <summary>
        /// Clickable is set so the whole layout takes touches, not just its children. Inflate with
        /// this as root attaches the layout's children here, so FindViewById finds them.
        /// </summary>
        private void Initialize()
        {
            Clickable = true;
            Inflate(Context, Resource.Layout.action_bar_filter_button, this);
            _textView = FindViewById<TextView>(Resource.Id.text_label);
            _imageView = FindViewById<ImageView>(Resource.Id.image);
        }
    }
}
