/*
 * Shows a bid confirmation panel filled from a BidConfirmationViewModel. Initialize inflates the
 * layout and caches its child views. Bind copies the view model's strings once and wires both
 * buttons to its commands, keeping the returned handles so a later Bind or SafeDispose can detach
 * them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    public class BidConfirmationView : LinearLayout, ISafeDisposable
    {
        private BidConfirmationViewModel _viewModel;
        private TextView _titleLabel;
        private TextView _subtitleLabel;
        private TextView _messageLabel;
        private Button _okButton;
        private Button _cancelButton;
        /// <summary>
        /// Holds the handles returned by SetDetachableClickCommand, the only record of the current
        /// click wirings.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new();

        public BidConfirmationView(Context context) : base(context)
        {
            Initialize();
        }

        public BidConfirmationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BidConfirmationView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(BidConfirmationViewModel viewModel)
        {
            _viewModel = viewModel;

            // Gone, not Invisible, so a hidden title takes no space and the subtitle moves up.
            _titleLabel.Visibility = _viewModel.ShouldDisplayTitleHeader ? ViewStates.Visible : ViewStates.Gone;
            _titleLabel.Text = _viewModel.Title;
            _subtitleLabel.Text = _viewModel.Subtitle;
            // Price is styled after Subtitle is assigned, since assigning Text again would replace
            // the styled text.
            _subtitleLabel.ResizeSubstring(_viewModel.Price, 1.1f);
            _subtitleLabel.ColorSubstring(_viewModel.Price, Resource.Color.black);
            _messageLabel.Text = _viewModel.Details;
            _cancelButton.Text = _viewModel.CancelButtonText;
            _okButton.Text = _viewModel.OkButtonText;

            // Releases the wirings from any earlier Bind first, so rebinding does not leave the
            // previous view model's commands attached.
            _eventToCommandInfo.DetachAll();

            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
            _eventToCommandInfo.Add(_okButton.SetDetachableClickCommand(_viewModel.OkCommand));
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);

            // Context must be an Activity or the cast throws. With attachToRoot true, Inflate
            // returns this view, so the lookups below search the inflated children.
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.view_bid_confirmation, this, true);

            _titleLabel = view.FindViewById<TextView>(Resource.Id.titleLabel);
            _subtitleLabel = view.FindViewById<TextView>(Resource.Id.subtitleLabel);
            _messageLabel = view.FindViewById<TextView>(Resource.Id.messageLabel);
            _okButton = view.FindViewById<Button>(Resource.Id.okButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
        }
    }
}
