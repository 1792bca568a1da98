/*
 * Inflates the no-content layout into this vertical LinearLayout and keeps its image, title, text
 * and button. Properties and methods change those children directly. HasImage reads its state back
 * from the image's visibility instead of a separate field. Init starts the view with the title and
 * the button hidden, so a caller sets a title and calls SetActionButtonVisibility(true) only when
 * the screen needs them.
 */
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Empty state: image, title, text and an action button that is hidden until asked for.
    /// </summary>
    public class NoContentView : LinearLayout
    {
        private ImageView _imageView;
        private TextView _titleTextView;
        private TextView _textView;
        private Button _actionButton;

        public NoContentView(Context context) : base(context) { Init(); }
        public NoContentView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        protected NoContentView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get => _textView.Text;
            set => _textView.Text = value;
        }

        public string ActionButtonText
        {
            get => _actionButton.Text;
            set => _actionButton.Text = value;
        }

        public bool HasImage
        {
            // True only for Visible; since the setter uses Gone, a false read means the image
            // takes no space.
            get => _imageView.Visibility == ViewStates.Visible;
            set => _imageView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// An empty title hides the title line.
        /// </summary>
        public void SetTitle(string title)
        {
            _titleTextView.Text = title;
            // Null and "" both give Gone, so the text below moves up into the title's place.
            _titleTextView.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetImageResource(int imageId)
        {
            _imageView.SetImageResource(imageId);
        }

        public void SetActionButtonVisibility(bool actionButtonIsVisible)
        {
            // Setting ActionButtonText alone never shows the button; only this call with true
            // does.
            _actionButton.Visibility = actionButtonIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public EventToCommandInfo SetActionButtonDetachableCommand(ICommand command)
        {
            // Returns what the button extension returns, so the caller keeps it; this view does
            // not store the command.
            return _actionButton.SetDetachableClickCommand(command);
        }

        /// <summary>
        /// Takes a colour resource id, not a colour value.
        /// </summary>
        public void SetBackgroundColor(int colorId)
        {
            // The id is resolved through GetColorCompat first, because the base setter takes a
            // colour value, not a resource id.
            base.SetBackgroundColor(Context.GetColorCompat(colorId));
        }

        public void ApplyNewDesignSystemTheme()
        {
            // Only the title and text colours change; the image and button keep the layout's look.
            _titleTextView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_primary_text));
            _textView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_accessible_dark_gray));
        }

        private void Init()
        {
            Orientation = Orientation.Vertical;
            // With this as the root, the layout's views are attached under this view so
            // FindViewById below can find them.
            Inflate(Context, Resource.Layout.view_no_content, this);
            _imageView = FindViewById<ImageView>(Resource.Id.no_content_view_image);
            _titleTextView = FindViewById<TextView>(Resource.Id.no_content_view_title);
            _textView = FindViewById<TextView>(Resource.Id.no_content_view_text);
            _actionButton = FindViewById<Button>(Resource.Id.no_content_view_action_button);
            // The title starts hidden through SetTitle(null); the image and text stay visible as
            // the layout sets them.
            SetTitle(null);
            SetActionButtonVisibility(false);
        }
    }
}
