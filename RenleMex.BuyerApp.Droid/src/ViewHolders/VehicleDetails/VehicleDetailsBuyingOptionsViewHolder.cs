/*
 * Shows the buy-now and bid-now options of one vehicle details cell and keeps them in step with a
 * VehicleDetailsBuyingOptionsViewModel. Bind receives a cell view model, first tears down whatever
 * the previous model wired up, then copies fixed labels once. It then registers MvvmLight bindings
 * and button commands, and keeps their handles in two lists so Unbind can detach them. Loading,
 * error and reserve changes go through small handlers that switch visibility or text colour. The
 * nested BidInputView is bound and unbound together with this holder.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class VehicleDetailsBuyingOptionsViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell,
        IVerticalDecoratedViewHolder
    {
        private TextView _buyingOptionsTitle;
        private View _buyingOptionsSeparator;
        private LinearLayout _buyingOptionsLoadingView;
        private TextView _buyingOptionsLoadingTitle;
        private TextView _buyingOptionsLoadingMessage;
        private LinearLayout _buyingOptionsErrorView;
        private TextView _buyingOptionsErrorTitle;
        private TextView _buyingOptionsErrorButton;
        private RelativeLayout _buyNowSection;
        private TextView _buyNowTitle;
        private Button _buyNowButton;
        private RelativeLayout _bidNowSection;
        private TextView _bidNowTitle;
        private TextView _bidIncrement;
        private TextView _currentBidStatus;
        private TextView _currentBidAmount;
        private TextView _currentBidReserveStatus;
        private TextView _myMaxBidStatus;
        private Button _bidNowButton;
        private TextView _bidWarningTextView;
        private BidInputView _bidInputView;

        /// <summary>
        /// Assigned only in the public Bind, before the private Bind runs; every binding expression
        /// and handler reads the view model through this field.
        /// </summary>
        private VehicleDetailsBuyingOptionsViewModel _viewModel;
        /// <summary>
        /// Handles for every property binding created in Bind, kept so Unbind can detach them when
        /// the holder is reused or disposed.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Links from the buttons to view model commands, kept for the same reason as the binding
        /// list.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VehicleDetailsBuyingOptionsViewHolder(View view) : base(view)
        {
            _buyingOptionsTitle = view.FindViewById<TextView>(Resource.Id.BuyingOptionsTitle);
            _buyingOptionsSeparator = view.FindViewById<View>(Resource.Id.BuyingOptionsSeparator);
            _buyingOptionsLoadingView = view.FindViewById<LinearLayout>(Resource.Id.BuyingOptionsLoadingView);
            _buyingOptionsLoadingTitle = view.FindViewById<TextView>(Resource.Id.BuyingOptionsLoadingTitle);
            _buyingOptionsLoadingMessage = view.FindViewById<TextView>(Resource.Id.BuyingOptionsLoadingMessage);
            _buyingOptionsErrorView = view.FindViewById<LinearLayout>(Resource.Id.BuyingOptionsErrorView);
            _buyingOptionsErrorTitle = view.FindViewById<TextView>(Resource.Id.BuyingOptionsErrorTitle);
            _buyingOptionsErrorButton = view.FindViewById<TextView>(Resource.Id.BuyingOptionsErrorButton);
            _buyNowSection = view.FindViewById<RelativeLayout>(Resource.Id.BuyNowSection);
            _buyNowTitle = view.FindViewById<TextView>(Resource.Id.BuyNowTitle);
            _buyNowButton = view.FindViewById<Button>(Resource.Id.BuyNowButton);
            _bidNowSection = view.FindViewById<RelativeLayout>(Resource.Id.BidNowSection);
            _bidNowTitle = view.FindViewById<TextView>(Resource.Id.BidNowTitle);
            _bidIncrement = view.FindViewById<TextView>(Resource.Id.BidIncrementLabel);
            _currentBidStatus = view.FindViewById<TextView>(Resource.Id.BidStatusTitle);
            _currentBidAmount = view.FindViewById<TextView>(Resource.Id.BidStatusAmount);
            _currentBidReserveStatus = view.FindViewById<TextView>(Resource.Id.BidStatusReserveMessage);
            _myMaxBidStatus = view.FindViewById<TextView>(Resource.Id.BidStatusMessage);
            _bidNowButton = view.FindViewById<Button>(Resource.Id.BidNowButton);
            _bidWarningTextView = view.FindViewById<TextView>(Resource.Id.BidErrorMessage);
            _bidInputView = view.FindViewById<BidInputView>(Resource.Id.PlaceBidBidInputView);
        }

        /// <summary>
        /// Both separator heights resolve the half_space dimension on every access, so the
        /// decoration gets the same pixel value above and below this cell.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.half_space);
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.half_space);

        /// <summary>
        /// Detaches only the bindings, the commands and the child input view; the view references
        /// and the last view model stay in their fields.
        /// </summary>
        public void SafeDispose() => Unbind();
        public void Bind(IVehicleDetailsCellViewModel viewModel)
        {
            // Clearing first means a reused holder never keeps the previous cell's bindings or
            // click handlers, which would otherwise update these views or fire that cell's
            // commands.
            Unbind();
            // A direct cast: any other cell view model type throws InvalidCastException here,
            // after the old bindings have already been removed.
            _viewModel = (VehicleDetailsBuyingOptionsViewModel)viewModel;
            Bind();
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
            _bidInputView.Unbind();
        }

        /// <summary>
        /// Labels assigned directly are copied once, so later changes to those view model
        /// properties reach the views only on the next Bind; only what goes through SetBinding is
        /// tracked.
        /// </summary>
        private void Bind()
        {
            _buyingOptionsTitle.Text = _viewModel.Title;
            // The separator shows only when both options exist; for example, HasBuyNow true and
            // HasBidNow false gives Gone. It is evaluated once here, although each section's own
            // visibility is bound.
            _buyingOptionsSeparator.Visibility = _viewModel.HasBuyNow && _viewModel.HasBidNow ? ViewStates.Visible : ViewStates.Gone;

            _buyingOptionsLoadingTitle.Text = _viewModel.LoadingTitle;
            _buyingOptionsLoadingMessage.Text = _viewModel.LoadingMessage;
            _buyingOptionsErrorButton.Text = _viewModel.RetryLoadingBuyingOptionsButtonTitle;

            _buyNowTitle.Text = _viewModel.BuyNowLabelText;
            _buyNowButton.Text = _viewModel.BuyNowButtonText;

            _bidNowTitle.Text = _viewModel.BidNowLabelText;

            _bidIncrement.Text = _viewModel.IncrementLabel;

            _bidWarningTextView.Text = _viewModel.BidWarningText;

            _currentBidStatus.Text = _viewModel.CurrentBidStatus;
            _currentBidAmount.Text = _viewModel.FormattedCurrentBidAmount;
            _currentBidReserveStatus.Text = _viewModel.CurrentBidReserveStatus;

            _bidNowButton.Text = _viewModel.BidNowButtonText;

            // The max bid text is the one label pushed into its TextView by a binding rather than
            // copied once.
            _bindings.Add(this.SetBinding(() => _viewModel.MyMaxProxyBidText, () => _myMaxBidStatus.Text));

            // Loading and error each get their own binding and handler, so each panel follows only
            // its own flag.
            _bindings.Add(this
                .SetBinding(() => _viewModel.ViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this
                .SetBinding(() => _viewModel.ViewState.Error)
                .WhenSourceChanges(HandleErrorVisibilityChanged));

            // These source-only bindings run a handler through WhenSourceChanges instead of
            // writing to a target property.
            _bindings.Add(this
                .SetBinding(() => _viewModel.ReserveMet)
                .WhenSourceChanges(HandleReserveMetChanged));

            // Visibility

            _bindings.Add(this
                .SetBinding(() => _viewModel.HasBuyNow, () => _buyNowSection.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _bindings.Add(this
                .SetBinding(() => _viewModel.HasBidNow, () => _bidNowSection.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _bindings.Add(this
                .SetBinding(() => _viewModel.ShouldDisplayBidWarningMessage, () => _bidWarningTextView.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // Commands

            _eventToCommandInfo.Add(_buyNowButton.SetDetachableCommand(_viewModel.BuyNowCommand));
            _eventToCommandInfo.Add(_bidNowButton.SetDetachableCommand(_viewModel.BidNowCommand));
            // The retry control is a TextView, so it uses the click variant of the command helper,
            // not the one used for the two Buttons.
            _eventToCommandInfo.Add(_buyingOptionsErrorButton.SetDetachableClickCommand(_viewModel.RetryLoadingBuyingOptionsCommand));

            // Child bindings

            _bidInputView.Bind(_viewModel.BidInputViewModel);
        }

        /// <summary>
        /// Colours the current bid amount from the reserve state, using the reserve_met or the
        /// reserve_not_met colour resource.
        /// </summary>
        private void HandleReserveMetChanged()
        {
            if (_viewModel.ReserveMet)
            {
                _currentBidAmount.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.reserve_met));
            }
            else
            {
                _currentBidAmount.SetTextColor(ItemView.Context.GetColorCompat(Resource.Color.reserve_not_met));
            }
        }

        /// <summary>
        /// Shows the error panel with the view model's error title when Error is set, and hides the
        /// panel otherwise.
        /// </summary>
        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // In the vehicle-not-found case the retry button is set to Gone, while the title
                // and the panel are still shown.
                if (_viewModel.ShouldDisplayVehicleNotFoundError)
                {
                    _buyingOptionsErrorButton.Visibility = ViewStates.Gone;
                }

                _buyingOptionsErrorTitle.Text = _viewModel.ErrorTitle;
                _buyingOptionsErrorView.Visibility = ViewStates.Visible;
            }
            else
            {
                _buyingOptionsErrorView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Mirrors ViewState.Loading onto the loading panel: true shows it, false hides it.
        /// </summary>
        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _buyingOptionsLoadingView.Visibility = ViewStates.Visible;
            }
            else
            {
                _buyingOptionsLoadingView.Visibility = ViewStates.Gone;
            }
        }
    }
}
