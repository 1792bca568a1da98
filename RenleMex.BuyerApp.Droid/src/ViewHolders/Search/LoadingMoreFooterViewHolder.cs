/*
 * Footer row for a paged list that shows either a loading indicator or an error message with a
 * retry button. Callers set the texts and background through plain properties that write straight
 * to the views. They also start and stop the loading image's animation, and flip HasError to swap
 * which layout is visible. The retry button is linked to a command through one of two overloads
 * that return the link, which the holder does not keep. Both separator heights come from the same
 * dimension resource.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using CommunityToolkit.Mvvm.Input;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class LoadingMoreFooterViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder
    {
        private ImageView _loadingImageView;
        private TextView _loadingTextView;
        private TextView _errorTextView;
        private TextView _retryButton;

        private ViewGroup _loadingLayout;
        private ViewGroup _errorLayout;
        private ViewGroup _rootLayout;
        
        /// <summary>
        /// Backing value for HasError. The layouts are updated only from its setter, so until
        /// HasError is first assigned they keep whatever visibility the inflated layout gives them.
        /// </summary>
        private bool _hasError;

        public LoadingMoreFooterViewHolder(View view) : base(view)
        {
            _rootLayout = view.FindViewById<ViewGroup>(Resource.Id.root);
            _loadingTextView = view.FindViewById<TextView>(Resource.Id.text_loading);
            _loadingImageView = view.FindViewById<ImageView>(Resource.Id.image_loading);
            _errorTextView = view.FindViewById<TextView>(Resource.Id.text_error);
            _retryButton = view.FindViewById<TextView>(Resource.Id.text_retry);
            _errorLayout = view.FindViewById<ViewGroup>(Resource.Id.layout_error);
            _loadingLayout = view.FindViewById<ViewGroup>(Resource.Id.layout_loading);
        }
        
        /// <summary>
        /// Read from resources on every access; top and bottom use the same dimension.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.divider_heightWithMargins_24dp);
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.divider_heightWithMargins_24dp);
        
        /// <summary>
        /// Getter and setter go straight to the TextView, so the view is the only store of this
        /// text; the same holds for ErrorText, RetryText and ViewBackground.
        /// </summary>
        public string LoadingText
        {
            get => _loadingTextView.Text;
            set => _loadingTextView.Text = value;
        }
        
        public string ErrorText
        {
            get => _errorTextView.Text;
            set => _errorTextView.Text = value;
        }
        
        public string RetryText
        {
            get => _retryButton.Text;
            set => _retryButton.Text = value;
        }
        
        public Drawable ViewBackground
        {
            get => _rootLayout.Background;
            set => _rootLayout.Background = value;
        }
        
        public bool HasError
        {
            get => _hasError;
            set
            {
                // Assigning the same value again still re-applies the visibility.
                _hasError = value;
                UpdateFooterState();
            }
        }
        
        /// <summary>
        /// Call together with StopAnimation; changing HasError does not start or stop the animation
        /// itself.
        /// </summary>
        public void StartAnimation()
        {
            _loadingImageView.StartDrawableAnimationIfAnimatable();
        }
        
        public void StopAnimation()
        {
            _loadingImageView.StopDrawableAnimationIfAnimatable();
        }
        
        /// <summary>
        /// The two overloads accept the MvvmLight RelayCommand and the toolkit IAsyncRelayCommand.
        /// Each returns the EventToCommandInfo without storing it, so detaching is left to the
        /// caller.
        /// </summary>
        public EventToCommandInfo SetDetachableRetryCommand(GalaSoft.MvvmLight.Command.RelayCommand command)
        {
            return _retryButton.SetDetachableClickCommand(command);
        }

        public EventToCommandInfo SetDetachableRetryCommand(IAsyncRelayCommand command)
        {
            return _retryButton.SetDetachableClickCommand(command);
        }
        
        private void UpdateFooterState()
        {
            // Whichever layout is hidden is made Invisible, not Gone, so it still takes up space
            // while the other is shown.
            if (HasError)
            {
                _errorLayout.Visibility = ViewStates.Visible;
                _loadingLayout.Visibility = ViewStates.Invisible;
            }
            else
            {
                _errorLayout.Visibility = ViewStates.Invisible;
                _loadingLayout.Visibility = ViewStates.Visible;
            }
        }
    }
}
