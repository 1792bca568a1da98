/*
 * Wraps an inflated snackbar layout and exposes its icon, message and retry button through
 * properties that read and write those child views directly. Every constructor inflates the layout
 * and caches the three child views before any property can be used. Assigning RetryCommand
 * detaches the retry button's earlier click bindings and attaches the new command, keeping the
 * binding so the next assignment can undo it.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Snackbar with an icon, a message and an optional retry button. Like the other views, it must
    /// be created with an Activity context.
    /// </summary>
    public class SnackbarView : RelativeLayout
    {
        private ImageView _snackbarImageView;
        private TextView _snackbarMessageTextView;
        private RelayCommand _snackbarRetryCommand;
        private TextView _snackbarRetryButton;
        /// <summary>
        /// Holds the detachable click bindings made by the RetryCommand setter, so a later
        /// assignment can detach them.
        /// </summary>
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public SnackbarView(Context context) : base(context)
        {
            Initialize();
        }

        public SnackbarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SnackbarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Returns whatever the image view currently shows, such as an image set through
        /// SetIconResource.
        /// </summary>
        public Drawable IconDrawable => _snackbarImageView.Drawable;

        public void SetIconResource(int resId) => _snackbarImageView.SetImageResource(resId);

        public string Message
        {
            get => _snackbarMessageTextView.Text;
            set => _snackbarMessageTextView.Text = value;
        }

        public RelayCommand RetryCommand
        {
            get => _snackbarRetryCommand;
            set
            {
                _snackbarRetryCommand = value;

                // Earlier bindings are detached first, so only the latest command reacts to taps.
                _eventToCommandInfo.DetachAll();
                _eventToCommandInfo.Add(_snackbarRetryButton.SetDetachableClickCommand(_snackbarRetryCommand));
            }
        }

        public string RetryButtonMessage
        {
            get => _snackbarRetryButton.Text;
            set => _snackbarRetryButton.Text = value;
        }

        public ViewStates RetryButtonVisibility
        {
            get => _snackbarRetryButton.Visibility;
            set => _snackbarRetryButton.Visibility = value;
        }

        /// <summary>
        /// Inflating with attachToRoot true adds the layout's views as children of this view, so
        /// the FindViewById lookups below must come after it to find those views.
        /// </summary>
        private void Initialize()
        {
            (Context as Activity).LayoutInflater.Inflate(Resource.Layout.SnackbarView, this, true);

            _snackbarImageView = FindViewById<ImageView>(Resource.Id.icon_image_view);
            _snackbarMessageTextView = FindViewById<TextView>(Resource.Id.message_label);
            _snackbarRetryButton = FindViewById<TextView>(Resource.Id.retry_button);
        }
    }
}
