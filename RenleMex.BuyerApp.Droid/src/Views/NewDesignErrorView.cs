/*
 * Error panel built from an inflated layout holding a title, a message, an image and two buttons,
 * exposed as text properties and setters that forward to the child views. Each public constructor
 * inflates the layout into this frame and looks the children up. The title and message start with
 * the app's default error texts. When XML attributes are given, the image comes from the ErrorView
 * image attribute, falling back to a default drawable. Buttons take commands through detachable
 * click handlers, so the caller can keep the returned info and detach them later.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Droid.Extensions;
using CommunityToolkit.Mvvm.Input;
using System;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class NewDesignErrorView : FrameLayout
    {
        /// <summary>
        /// Root group inside the inflated layout; the background color is applied here, not to this
        /// frame.
        /// </summary>
        private ViewGroup _rootView;
        private TextView _titleTextView;
        private TextView _messageTextView;
        private Button _primaryButton;
        private Button _secondaryButton;
        private ImageView _errorImage;

        public NewDesignErrorView(Context context)
            : base(context)
        {
            Init();
        }

        public NewDesignErrorView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init(attrs);
        }

        public NewDesignErrorView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Init(attrs);
        }

        public NewDesignErrorView(Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(attrs);
        }

        /// <summary>
        /// Runtime constructor for wrapping an existing Java object; it does not call Init, so the
        /// child-view fields stay unset on this path.
        /// </summary>
        protected NewDesignErrorView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Reading or writing these text properties requires Init to have run, as they go straight
        /// to the child views.
        /// </summary>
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

        public string PrimaryButtonText
        {
            get => _primaryButton.Text;
            set => _primaryButton.Text = value;
        }

        public string SecondaryButtonText
        {
            get => _secondaryButton.Text;
            set => _secondaryButton.Text = value;
        }

        public void SetImage(int imageId)
        {
            _errorImage.SetImageResource(imageId);
        }

        /// <summary>
        /// Takes a color resource id, resolved through GetColorCompat, not a color value; the color
        /// goes to the inner root view.
        /// </summary>
        public void SetBackgroundColor(int colorId)
        {
            _rootView.SetBackgroundColor(Context.GetColorCompat(colorId));
        }

        /// <summary>
        /// Returns the info for the attached handler so the caller can detach it; the primary
        /// button takes an async command, the secondary a plain one.
        /// </summary>
        public EventToCommandInfo SetPrimaryDetachableCommand(IAsyncRelayCommand command)
        {
            return _primaryButton.SetDetachableClickCommand(command);
        }

        public EventToCommandInfo SetSecondaryDetachableCommand(IRelayCommand command)
        {
            return _secondaryButton.SetDetachableClickCommand(command);
        }

        /// <summary>
        /// Gone rather than Invisible, so a hidden message or button frees its space in the layout.
        /// </summary>
        public void SetMessageVisibility(bool messageIsVisible)
        {
            _messageTextView.Visibility = messageIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void SetPrimaryButtonVisibility(bool actionButtonIsVisible)
        {
            _primaryButton.Visibility = actionButtonIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void SetSecondaryButtonVisibility(bool actionButtonIsVisible)
        {
            _secondaryButton.Visibility = actionButtonIsVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void AddLinkToMessage(string placeholder, string link)
        {
            _messageTextView.AddLink(placeholder, link);
        }

        private void Init(IAttributeSet attrs = null)
        {
            // Inflates into this view, so the lookups below search the new children.
            Inflate(Context, Resource.Layout.view_error_buttons, this);
            _rootView = FindViewById<ViewGroup>(Resource.Id.parent_view_group);
            _titleTextView = FindViewById<TextView>(Resource.Id.error_title_text_view);
            _messageTextView = FindViewById<TextView>(Resource.Id.error_message_text_view);
            _primaryButton = FindViewById<Button>(Resource.Id.error_primary_button);
            _secondaryButton = FindViewById<Button>(Resource.Id.error_secondary_button);
            _errorImage = FindViewById<ImageView>(Resource.Id.error_icon_image_view);

            TitleText = AppResources.ErrorViewTitle;
            MessageText = AppResources.ErrorViewDetails;
            // The single-context constructor passes no attributes, leaving the image as the layout
            // provides it.
            if (attrs != null)
            {
                TypedArray a = Context.ObtainStyledAttributes(attrs,
                    Resource.Styleable.ErrorView);
                // Falls back to the computer error drawable when the attribute is absent.
                int imageId = a.GetResourceId(Resource.Styleable.ErrorView_image,
                    Resource.Drawable.ic_computer_error);
                _errorImage.SetImageResource(imageId);
                // Android requires a TypedArray to be recycled after use.
                a.Recycle();
            }
        }
    }
}
