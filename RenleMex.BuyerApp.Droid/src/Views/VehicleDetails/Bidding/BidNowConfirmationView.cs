/*
 * Shows the bid-now confirmation panel, which reuses the bid confirmation layout and adds an error
 * line. Initialize inflates the layout and caches the child views. The public Bind runs Unbind,
 * stores the view model, and then the private Bind copies its strings, adds a live MvvmLight
 * binding for the error line's visibility and wires both buttons to commands. The bindings and
 * click handles are kept in lists so the next Bind can detach them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    public class BidNowConfirmationView : LinearLayout, ISafeDisposable
    {
        private BidNowConfirmationViewModel _viewModel;
        private TextView _titleLabel;
        private TextView _subtitleLabel;
        private TextView _messageLabel;
        private TextView _errorText;
        private Button _okButton;
        private Button _cancelButton;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new();
        /// <summary>
        /// Holding the MvvmLight Binding objects keeps them referenced while bound and gives Unbind
        /// something to detach.
        /// </summary>
        private readonly List<Binding> _bindings = new();

        public BidNowConfirmationView(Context context) : base(context)
        {
            Initialize();
        }

        public BidNowConfirmationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BidNowConfirmationView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void Bind(BidNowConfirmationViewModel viewModel)
        {
            // Detaching before the view model is replaced stops the old view model's
            // ShouldDisplayError and commands from still driving this view.
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Bind()
        {
            _titleLabel.Text = _viewModel.Title;
            _subtitleLabel.Text = _viewModel.Subtitle;
            // MaxBid is styled after Subtitle is assigned, since setting Text again would replace
            // the styled text.
            _subtitleLabel.ResizeSubstring(_viewModel.MaxBid, 1.1f);
            _subtitleLabel.ColorSubstring(_viewModel.MaxBid, Resource.Color.black);
            _messageLabel.Text = _viewModel.Details;
            _errorText.Text = _viewModel.ErrorConfirmationText;
            _cancelButton.Text = _viewModel.CancelButtonText;
            _okButton.Text = _viewModel.SubmitBidButtonText;

            // Unlike the one-off text assignments above, this binding keeps the error text's
            // visibility in step with ShouldDisplayError as it changes, converting the flag to a
            // visibility state.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayError, () => _errorText.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
            _eventToCommandInfo.Add(_okButton.SetDetachableClickCommand(_viewModel.OkCommand));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);

            // Uses the same layout as BidConfirmationView and also looks up errorConfirmationText.
            // Context must be an Activity for the cast to succeed.
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.view_bid_confirmation, this, true);

            _titleLabel = view.FindViewById<TextView>(Resource.Id.titleLabel);
            _subtitleLabel = view.FindViewById<TextView>(Resource.Id.subtitleLabel);
            _messageLabel = view.FindViewById<TextView>(Resource.Id.messageLabel);
            _errorText = view.FindViewById<TextView>(Resource.Id.errorConfirmationText);
            _okButton = view.FindViewById<Button>(Resource.Id.okButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
        }
    }
}
