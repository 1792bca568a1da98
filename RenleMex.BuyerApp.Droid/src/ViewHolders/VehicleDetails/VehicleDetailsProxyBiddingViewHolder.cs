/*
 * Drives the proxy bidding cell of vehicle details from a VehicleDetailsProxyBiddingViewModel. It
 * switches between loading, error and three bid sections: place a bid, view the current bid, and
 * edit it. Bind clears any previous wiring and copies fixed labels once. It then registers
 * MvvmLight bindings whose handlers set section visibility from the ViewState flags, and wires the
 * buttons to commands. Handles are held in two lists so Unbind, called from both Bind and
 * SafeDispose, can detach them. Two BidInputView children, one for placing and one for editing,
 * share the same input view model.
 */
using System.Collections.Generic;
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
    public class VehicleDetailsProxyBiddingViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell,
        IVerticalDecoratedViewHolder
    {
        // loading state views
        private LinearLayout _loadingView;
        private TextView _loadingTitle;
        private TextView _loadingMessage;

        // error state views
        private LinearLayout _errorView;
        private TextView _errorMessage;
        private TextView _errorViewRetryButton;

        // buying options views
        private RelativeLayout _buyingOptionsView;
        private TextView _buyingOptionsTitle;

        // place bid views
        private TextView _proxyBidTitle;
        private TextView _proxyBidIncrement;
        private LinearLayout _placeProxyBidSection;
        private TextView _proxyBidStatus;
        private BidInputView _bidInputView;
        private Button _proxyBidButton;

        // view bid views
        private LinearLayout _viewProxyBidSection;
        private TextView _currentProxyBidTitle;
        private TextView _currentProxyBidAmount;
        private Button _editProxyBidButton;

        // edit bid views
        private LinearLayout _editProxyBidSection;
        private TextView _editProxyBidStatus;
        private BidInputView _editBidInputView;
        private Button _updateProxyBidButton;
        private Button _cancelProxyBidButton;

        // shared views
        private TextView _placeBidErrorNotification;
        private TextView _editBidErrorNotification;

        /// <summary>
        /// Assigned only in the public Bind, just before the private Bind, which reads it directly.
        /// </summary>
        private VehicleDetailsProxyBiddingViewModel _viewModel;
        /// <summary>
        /// Handles kept so Unbind can detach every binding and command link created by the private
        /// Bind.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VehicleDetailsProxyBiddingViewHolder(View view) : base(view)
        {
            _loadingView = view.FindViewById<LinearLayout>(Resource.Id.ProxyBiddingViewLoadingView);
            _loadingTitle = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewLoadingTitle);
            _loadingMessage = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewLoadingMessage);
            _errorView = view.FindViewById<LinearLayout>(Resource.Id.ProxyBiddingViewErrorView);
            _errorMessage = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewErrorMessage);
            _errorViewRetryButton = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewErrorViewRetryButton);

            _buyingOptionsView = view.FindViewById<RelativeLayout>(Resource.Id.BuyingOptionsView);
            _buyingOptionsTitle = view.FindViewById<TextView>(Resource.Id.BuyingOptionsTitle);

            _proxyBidTitle = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewPlaceProxyBidTitle);
            _proxyBidIncrement = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewIncrementLabel);
            _placeProxyBidSection = view.FindViewById<LinearLayout>(Resource.Id.ProxyBiddingViewPlaceProxyBidSection);
            _proxyBidStatus = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewPlaceProxyBidStatus);
            _proxyBidButton = view.FindViewById<Button>(Resource.Id.ProxyBiddingViewProxyBidButton);
            _bidInputView = view.FindViewById<BidInputView>(Resource.Id.ProxyBiddingViewBidInputView);

            _viewProxyBidSection = view.FindViewById<LinearLayout>(Resource.Id.ProxyBiddingViewViewProxyBidSection);
            _currentProxyBidTitle = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewCurrentProxyBidTitle);
            _currentProxyBidAmount = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewCurrentProxyBidAmount);
            _editProxyBidButton = view.FindViewById<Button>(Resource.Id.ProxyBiddingViewEditProxyBidButton);

            _editProxyBidSection = view.FindViewById<LinearLayout>(Resource.Id.ProxyBiddingViewEditProxyBidSection);
            _editProxyBidStatus = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewEditProxyBidStatus);
            _editBidInputView = view.FindViewById<BidInputView>(Resource.Id.ProxyBiddingViewEditBidInputView);
            _updateProxyBidButton = view.FindViewById<Button>(Resource.Id.ProxyBiddingViewUpdateProxyBidButton);
            _cancelProxyBidButton = view.FindViewById<Button>(Resource.Id.ProxyBiddingViewCancelProxyBidButton);

            _placeBidErrorNotification = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewPlaceBidErrorMessage);
            _editBidErrorNotification = view.FindViewById<TextView>(Resource.Id.ProxyBiddingViewEditBidErrorMessage);
        }

        /// <summary>
        /// Above and below this cell the decoration uses the same half_space dimension, read from
        /// resources on every access.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.half_space);

        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.half_space);

        /// <summary>
        /// Releases the bindings, the commands and both input views, but leaves the view references
        /// and the view model in place.
        /// </summary>
        public void SafeDispose() => Unbind();

        public void Bind(IVehicleDetailsCellViewModel viewModel)
        {
            // Unbinding first keeps a recycled holder from carrying the previous cell's bindings
            // or command handlers onto the new one.
            Unbind();
            // Throws InvalidCastException for any other cell view model type, after the old wiring
            // is already gone.
            _viewModel = (VehicleDetailsProxyBiddingViewModel)viewModel;
            Bind();
        }

        /// <summary>
        /// Text assigned directly here is a one-time copy; only the bindings further down react to
        /// later view model changes.
        /// </summary>
        private void Bind()
        {
            _loadingTitle.Text = _viewModel.LoadingTitle;
            _loadingMessage.Text = _viewModel.LoadingMessage;
            _errorViewRetryButton.Text = _viewModel.ErrorStateActionButtonTitle;
            // The retry button's visibility is computed once by calling the converter directly, so
            // later changes to ShouldDisplayRetryMessageOnErrorState do not reach it until the
            // next Bind.
            _errorViewRetryButton.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayRetryMessageOnErrorState);

            _buyingOptionsTitle.Text = _viewModel.Title;

            _proxyBidTitle.Text = _viewModel.ProxyBidTitle;
            _proxyBidIncrement.Text = _viewModel.IncrementLabel;
            _proxyBidStatus.Text = _viewModel.ProxyBidStatus;
            _proxyBidButton.Text = _viewModel.ProxyBidButtonTitle;

            _currentProxyBidTitle.Text = _viewModel.CurrentProxyBidTitle;
            // The current proxy bid amount is copied once, like the other labels, and no binding
            // refreshes it.
            _currentProxyBidAmount.Text = _viewModel.MyCurrentProxyBid;
            _editProxyBidButton.Text = _viewModel.EditProxyBidButtonTitle;

            _editProxyBidStatus.Text = _viewModel.CurrentProxyBidStatus;
            _updateProxyBidButton.Text = _viewModel.UpdateProxyBidButtonTitle;
            _cancelProxyBidButton.Text = _viewModel.CancelProxyBidUpdateButtonTitle;

            // The place and edit sections show the same warning text and, through two of the
            // bindings below, follow the same visibility flag.
            _placeBidErrorNotification.Text = _viewModel.BidWarningText;
            _editBidErrorNotification.Text = _viewModel.BidWarningText;

            // Events

            _bindings.Add(
                this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingStateVisibilityChanged));

            _bindings.Add(
                this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorStateVisibilityChanged));

            // Only ViewProxyBid is bound, but its handler also reads UpdateProxyBid, so the edit
            // section is chosen whenever this binding fires with ViewProxyBid false and
            // UpdateProxyBid true.
            _bindings.Add(
                this.SetBinding(() => _viewModel.ViewState.ViewProxyBid).WhenSourceChanges(HandleViewProxyBidVisibilityChanged));

            _bindings.Add(
                this.SetBinding(() => _viewModel.ShouldDisplayBidWarningMessage, () => _placeBidErrorNotification.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _bindings.Add(
                this.SetBinding(() => _viewModel.ShouldDisplayBidWarningMessage, () => _editBidErrorNotification.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // Commands

            _eventToCommandInfo.Add(_editProxyBidButton.SetDetachableCommand(_viewModel.EditProxyBidCommand));
            _eventToCommandInfo.Add(_proxyBidButton.SetDetachableCommand(_viewModel.ProxyBidCommand));
            // The update and place buttons both invoke ProxyBidCommand; they differ only in their
            // label and in which section holds them.
            _eventToCommandInfo.Add(_updateProxyBidButton.SetDetachableCommand(_viewModel.ProxyBidCommand));
            _eventToCommandInfo.Add(_cancelProxyBidButton.SetDetachableCommand(_viewModel.CancelEditingCommand));
            // The retry control is a TextView, so it uses the click variant of the command helper.
            _eventToCommandInfo.Add(_errorViewRetryButton.SetDetachableClickCommand(_viewModel.ErrorStateRetryCommand));

            // Children bindings

            _bidInputView.Bind(_viewModel.BidInputViewModel);
            // Both input views bind to the same BidInputViewModel instance, so placing and editing
            // share one input model; the visibility handler shows at most one of their sections.
            _editBidInputView.Bind(_viewModel.BidInputViewModel);
        }

        /// <summary>
        /// When Error is set, the message is refreshed and the buying options panel is hidden;
        /// clearing Error hides only the error panel. Only the loading handler sets the buying
        /// options panel back to Visible, so the panel's final state depends on which flag changed
        /// last.
        /// </summary>
        private void HandleErrorStateVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                _errorMessage.Text = _viewModel.ErrorStateMessage;
                _errorView.Visibility = ViewStates.Visible;

                // Hide buying options
                _buyingOptionsView.Visibility = ViewStates.Gone;
            }
            else
            {
                _errorView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Swaps the loading panel and the buying options panel. Turning Loading off shows the
        /// buying options whatever the value of Error; for example, Error true followed by Loading
        /// false leaves both the error panel and the buying options visible.
        /// </summary>
        private void HandleLoadingStateVisibilityChanged()
        {
            // Hide content when loading
            if (_viewModel.ViewState.Loading)
            {
                _loadingView.Visibility = ViewStates.Visible;
                _buyingOptionsView.Visibility = ViewStates.Gone;
            }
            else
            {
                _loadingView.Visibility = ViewStates.Gone;
                _buyingOptionsView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Picks exactly one of the three bid sections, in priority order: ViewProxyBid, then
        /// UpdateProxyBid, then place. For example, ViewProxyBid false and UpdateProxyBid true
        /// shows only the edit section, and both false shows the place section.
        /// </summary>
        private void HandleViewProxyBidVisibilityChanged()
        {
            if (_viewModel.ViewState.ViewProxyBid)
            {
                _viewProxyBidSection.Visibility = ViewStates.Visible;
                _placeProxyBidSection.Visibility = ViewStates.Gone;
                _editProxyBidSection.Visibility = ViewStates.Gone;
            }
            else if (_viewModel.ViewState.UpdateProxyBid)
            {
                _editProxyBidSection.Visibility = ViewStates.Visible;
                _viewProxyBidSection.Visibility = ViewStates.Gone;
                _placeProxyBidSection.Visibility = ViewStates.Gone;
            }
            else
            {
                _placeProxyBidSection.Visibility = ViewStates.Visible;
                _editProxyBidSection.Visibility = ViewStates.Gone;
                _viewProxyBidSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Both input views are unbound here.
        /// </summary>
        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
            _bidInputView.Unbind();
            // The edit input view needs unbinding too, because Bind attaches it to the same input
            // view model as the place input view.
            _editBidInputView.Unbind();
        }
    }
}
