/*
 * Inflates the loading layout into this vertical LinearLayout and keeps only its title and message
 * TextViews. Both text setters pass through SetText, which sets the visibility along with the
 * text. Init clears both, so a new view shows its spinner alone until a caller sets a title or
 * message.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Loading state: a spinner with a title and a message under it; an empty text is hidden.
    /// </summary>
    public class LoadingView : LinearLayout
    {
        private TextView _titleTextView;
        private TextView _messageTextView;

        public LoadingView(Context context) : base(context) { Init(); }
        public LoadingView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        protected LoadingView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Title
        {
            get => _titleTextView.Text;
            set => SetText(_titleTextView, value);
        }

        public string Message
        {
            get => _messageTextView.Text;
            set => SetText(_messageTextView, value);
        }

        /// <summary>
        /// Takes a colour resource id, not a colour value.
        /// </summary>
        public void SetBackgroundColor(int colorId)
        {
            // Resolves the resource id to a colour first, then hands it to the view's own setter,
            // which expects a colour value.
            base.SetBackgroundColor(Context.GetColorCompat(colorId));
        }

        public void ApplyNewDesignSystemTheme()
        {
            _titleTextView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_primary_text));
            _messageTextView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_accessible_dark_gray));
        }

        private static void SetText(TextView textView, string text)
        {
            textView.Text = text;
            // Gone rather than Invisible frees the line's space; null and "" both hide it, while
            // Title = "Loading" shows it.
            textView.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void Init()
        {
            Orientation = Orientation.Vertical;
            Inflate(Context, Resource.Layout.view_loading, this);
            _titleTextView = FindViewById<TextView>(Resource.Id.loading_view_title);
            _messageTextView = FindViewById<TextView>(Resource.Id.loading_view_message);
            // Going through the setters hides both lines, instead of leaving whatever text the
            // layout carries.
            Title = null;
            Message = null;
        }
    }
}
