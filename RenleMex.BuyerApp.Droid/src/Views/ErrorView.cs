/*
 * Inflates the error layout into this vertical LinearLayout and keeps its image, two texts and
 * button, which the public members then read or change. Init also fills in a generic title and
 * message from AppResources and takes the image from the ErrorView_image XML attribute, or from a
 * default drawable. A view therefore shows a usable error with no setup, and callers override
 * text, visibility, links and colours afterwards.
 */
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Error state: image, title, message and an action button. A tap on the button raises this
    /// view's Click, so a command set on the view's Click (SetDetachableCommand) runs on it;
    /// SetCommand sets a command on the button itself.
    /// </summary>
    public class ErrorView : LinearLayout
    {
        private ImageView _imageView;
        private TextView _titleTextView;
        private TextView _messageTextView;
        private Button _actionButton;

        /// <summary>
        /// Without an AttributeSet there is no layout XML to read ErrorView_image from, so the
        /// image usually comes from the default drawable.
        /// </summary>
        public ErrorView(Context context) : base(context) { Init(null); }
        public ErrorView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
        /// <summary>
        /// This constructor skips Init, so the child fields stay unset in this wrapper.
        /// </summary>
        protected ErrorView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string TitleText
        {
            get => _titleTextView.Text;
            set => _titleTextView.Text = value;
        }

        public string MessageText
        {
            get => _messageTextView.Text;
            set => _messageTextView.Text = value;
        }

        public string ActionButtonText
        {
            get => _actionButton.Text;
            set => _actionButton.Text = value;
        }

        public void SetCommand(ICommand command)
        {
            _actionButton.SetCommand(command);
        }

        public void SetImage(int imageId)
        {
            _imageView.SetImageResource(imageId);
        }

        /// <summary>
        /// Gone instead of Invisible, so a hidden message frees its space and the button moves up.
        /// </summary>
        public void SetMessageVisibility(bool messageIsVisible)
        {
            _messageTextView.Visibility = messageIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void SetActionButtonVisibility(bool actionButtonIsVisible)
        {
            _actionButton.Visibility = actionButtonIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void AddLinkToMessage(string placeholder, string link)
        {
            _messageTextView.AddLink(placeholder, link);
        }

        /// <summary>
        /// Recolours only the two texts; the image and the button keep the look the layout gave
        /// them.
        /// </summary>
        public void ApplyNewDesignSystemTheme()
        {
            _titleTextView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_primary_text));
            _messageTextView.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_accessible_dark_gray));
        }

        private void Init(IAttributeSet attrs)
        {
            Orientation = Orientation.Vertical;
            Inflate(Context, Resource.Layout.view_error, this);
            _imageView = FindViewById<ImageView>(Resource.Id.error_view_image);
            _titleTextView = FindViewById<TextView>(Resource.Id.error_view_title);
            _messageTextView = FindViewById<TextView>(Resource.Id.error_view_message);
            _actionButton = FindViewById<Button>(Resource.Id.error_view_action_button);
            _actionButton.Click += (sender, e) => PerformClick();

            // These defaults are set before the caller gets the view; any later assignment to
            // TitleText or MessageText replaces them.
            TitleText = AppResources.ErrorViewTitle;
            MessageText = AppResources.ErrorViewDetails;
            // The TypedArray is recycled right after the single read, as Android requires of
            // styled attributes.
            TypedArray a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ErrorView);
            // GetResourceId returns ic_computer_error when the attribute is absent; for example,
            // app:image on the element would replace it.
            SetImage(a.GetResourceId(Resource.Styleable.ErrorView_image, Resource.Drawable.ic_computer_error));
            a.Recycle();
        }
    }
}
