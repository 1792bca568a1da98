/*
 * Inflates its layout into this vertical LinearLayout and keeps the four child views found there.
 * Every property and method then reads or writes those children directly, so Init has to run
 * before any of them is used.
 */
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Empty state with an image, title, message and a button that runs a command.
    /// </summary>
    public class ActionableNoContentView : LinearLayout
    {
        private ImageView _imageView;
        private TextView _titleTextView;
        private TextView _messageTextView;
        private Button _actionButton;

        public ActionableNoContentView(Context context) : base(context) { Init(); }
        public ActionableNoContentView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        /// <summary>
        /// The JNI handle constructor does not run Init, so in this wrapper the child fields are
        /// left unset.
        /// </summary>
        protected ActionableNoContentView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Title
        {
            get => _titleTextView.Text;
            set => _titleTextView.Text = value;
        }

        public string Message
        {
            get => _messageTextView.Text;
            set => _messageTextView.Text = value;
        }

        public string ActionButtonText
        {
            get => _actionButton.Text;
            set => _actionButton.Text = value;
        }

        public void SetImageResource(int imageId)
        {
            _imageView.SetImageResource(imageId);
        }

        /// <summary>
        /// Returns whatever the button extension returns; the caller keeps it, since this view
        /// stores nothing about the command.
        /// </summary>
        public EventToCommandInfo SetDetachableButtonCommand(ICommand command)
        {
            return _actionButton.SetDetachableClickCommand(command);
        }

        private void Init()
        {
            Orientation = Orientation.Vertical;
            // Passing this as the root attaches the inflated views under this layout, which is why
            // FindViewById below can find them; Orientation is set first so they stack vertically.
            Inflate(Context, Resource.Layout.view_actionable_no_content, this);
            // Each id must exist in view_actionable_no_content, or the field is null and its
            // property throws on first use.
            _imageView = FindViewById<ImageView>(Resource.Id.actionable_no_content_view_image);
            _titleTextView = FindViewById<TextView>(Resource.Id.actionable_no_content_view_title);
            _messageTextView = FindViewById<TextView>(Resource.Id.actionable_no_content_view_message);
            _actionButton = FindViewById<Button>(Resource.Id.actionable_no_content_view_action_button);
        }
    }
}
