using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Transitions;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    /// <summary>
    /// Switches between bidding panels for one vehicle. Bind makes this view the view model's
    /// navigation service and ties three view-state flags to handlers. The view model then picks
    /// the panel by calling the Navigate methods. Each such method hides every child, creates its
    /// panel on first use under a fixed ID, binds it, and shows it inside a bounds transition.
    /// Terms-and-conditions navigation is passed on to TermsAndConditionsNavigation. SafeDispose
    /// detaches what Bind attached and passes the call on to children that support it.
    /// </summary>
    public class BiddingInfoView : FrameLayout, IBiddingInfoViewModelVersion.INavigationService, ITermsAndConditionsNavigationService, ISafeDisposable
    {
        /// <summary>
        /// Outward hook for opening the terms screen. NavigateToTermsAndConditions does nothing
        /// while it is unset.
        /// </summary>
        public interface ITermsAndConditionsNavigation
        {
            void NavigateToTermsAndConditionActivity(TermsAndConditionsViewInput termsAndConditionsViewInput);
        }

        View _loadingView;
        View _errorView;

        TextView _loadingTitleTextView;
        TextView _loadingMessageTextView;

        TextView _errorTitleTextView;
        TextView _errorRetryButton;

        /// <summary>
        /// Set by Bind. The state handlers and OnTermsAndConditionsAccepted read it, so Bind must
        /// run first.
        /// </summary>
        IBiddingInfoViewModelVersion _viewModel;

        /// <summary>
        /// Kept so SafeDispose can detach them.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        public ITermsAndConditionsNavigation TermsAndConditionsNavigation { get; set; }

        /// <summary>
        /// A new instance is built on each read, so every panel gets its own parameters: a fixed
        /// pixel width from a dimension resource, wrapped height, centred.
        /// </summary>
        ViewGroup.LayoutParams ChildrenLayoutParams
        {
            get
            {
                var layoutParams = new LayoutParams(Context.Resources.GetDimensionPixelSize(Resource.Dimension.webkit_content_max_width), LayoutParams.WrapContent)
                {
                    Gravity = GravityFlags.CenterHorizontal
                };
                return layoutParams;
            }
        }

        public BiddingInfoView(Context context) : base(context)
        {
            Initialize();
        }

        public BiddingInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java instance. Initialize does not run here, so
        /// the cached views stay null.
        /// </summary>
        protected BiddingInfoView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public void Bind(IBiddingInfoViewModelVersion biddingInfoViewModel)
        {
            _viewModel = biddingInfoViewModel;
            // Set before RestoreState, so any navigation it triggers reaches this view.
            _viewModel.NavigationService = this;

            // WhenSourceChanges runs the handler each time the flag changes. The handlers act only
            // when a flag turns true.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoBiddingInfoState));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleBiddingInfoLoadingState));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleBiddingInfoErrorState));

            _loadingTitleTextView.Text = _viewModel.LoadingTitle;
            _loadingMessageTextView.Text = _viewModel.LoadingSubtitle;
            _errorTitleTextView.Text = _viewModel.ErrorTitle;
            _errorRetryButton.Text = _viewModel.TryAgainButtonTitle;

            // Kept so SafeDispose can unhook the retry command.
            _eventToCommandInfo.Add(_errorRetryButton.SetDetachableClickCommand(_viewModel.TryAgainCommand));

            // Called last, after labels, bindings and the navigation service are in place.
            _viewModel.RestoreState();
        }

        public void OnTermsAndConditionsAccepted()
        {
            _viewModel.OnTermsAndConditionsAccepted();
        }

        public void NavigateToBuyNowOnly(BuyNowViewModel buyNowViewModel)
        {
            // Hide first, so only this panel shows afterwards. New panels are added Gone and
            // appear through the transition below.
            HideAllSubviews();

            var buyNowView = FindViewById<BuyNowView>(Resource.Id.buy_now_only_container);
            if (buyNowView == null)
            {
                buyNowView = new BuyNowView(Context)
                {
                    Id = Resource.Id.buy_now_only_container,
                    Visibility = ViewStates.Gone
                };

                // The fixed ID lets later calls find and reuse this panel instead of adding
                // another.
                AddView(buyNowView, ChildrenLayoutParams);
            }

            buyNowView.Bind(buyNowViewModel);

            // Begun just before the visibility change, so the resize of this view is animated.
            StartDelayedTransition();
            buyNowView.Visibility = ViewStates.Visible;
        }

        public void NavigateToBidNowOnly(BidNowViewModel bidNowViewModel)
        {
            // Only clears the panels. Here the transition begins before hiding, so the collapse is
            // animated.
            StartDelayedTransition();
            HideAllSubviews();
        }

        public void NavigateToBidNowBuyNow(BidNowBuyNowViewModel bidNowBuyNowViewModel)
        {
        }

        public void NavigateToBuyNowConfirmationView(BuyNowConfirmationViewModel buyNowConfirmationViewModel)
        {
            HideAllSubviews();

            var buyNowConfirmationView = FindViewById<BuyNowConfirmationView>(Resource.Id.buy_now_confirmation_container);
            if (buyNowConfirmationView == null)
            {
                buyNowConfirmationView = new BuyNowConfirmationView(Context)
                {
                    Id = Resource.Id.buy_now_confirmation_container,
                    Visibility = ViewStates.Gone
                };

                AddView(buyNowConfirmationView, ChildrenLayoutParams);
            }

            buyNowConfirmationView.Bind(buyNowConfirmationViewModel);

            StartDelayedTransition();
            buyNowConfirmationView.Visibility = ViewStates.Visible;
        }

        public void NavigateToBidNowConfirmationView(BidNowConfirmationViewModel bidNowConfirmationViewModel)
        {
            HideAllSubviews();

            var bidNowConfirmationView = FindViewById<BidNowConfirmationView>(Resource.Id.bid_now_confirmation_container);
            if (bidNowConfirmationView == null)
            {
                bidNowConfirmationView = new BidNowConfirmationView(Context)
                {
                    Id = Resource.Id.bid_now_confirmation_container,
                    Visibility = ViewStates.Gone
                };

                AddView(bidNowConfirmationView, ChildrenLayoutParams);
            }

            bidNowConfirmationView.Bind(bidNowConfirmationViewModel);

            StartDelayedTransition();
            bidNowConfirmationView.Visibility = ViewStates.Visible;
        }

        public void NavigateToBiddingUpgradeView(BiddingUpgradeViewModel biddingUpgradeViewModel)
        {
            HideAllSubviews();

            var biddingUpgradeView = FindViewById<BiddingUpgradeView>(Resource.Id.bidding_none_container);
            if (biddingUpgradeView == null)
            {
                biddingUpgradeView = new BiddingUpgradeView(Context)
                {
                    Id = Resource.Id.bidding_none_container,
                    Visibility = ViewStates.Gone
                };

                AddView(biddingUpgradeView, ChildrenLayoutParams);
            }

            biddingUpgradeView.Bind(biddingUpgradeViewModel);

            StartDelayedTransition();
            biddingUpgradeView.Visibility = ViewStates.Visible;
        }

        public void NavigateToBuyNowWonView(BuyNowWonViewModel buyNowWonViewModel)
        {
            HideAllSubviews();

            var buyNowLotWonView = FindViewById<BuyNowLotWonView>(Resource.Id.buy_now_lot_won_container);
            if (buyNowLotWonView == null)
            {
                buyNowLotWonView = new BuyNowLotWonView(Context)
                {
                    Id = Resource.Id.buy_now_lot_won_container,
                    Visibility = ViewStates.Gone
                };

                AddView(buyNowLotWonView, ChildrenLayoutParams);
            }

            buyNowLotWonView.Bind(buyNowWonViewModel);

            StartDelayedTransition();
            buyNowLotWonView.Visibility = ViewStates.Visible;
        }

        public void NavigateToTermsAndConditions(TermsAndConditionsViewInput termsAndConditionsViewInput)
        {
            // Handing off to the host is the only step; no panel changes here.
            TermsAndConditionsNavigation?.NavigateToTermsAndConditionActivity(termsAndConditionsViewInput);
        }

        public void NavigateToEnterLiveSale(EnterLiveSaleViewModel enterLiveSaleViewModel)
        {
            HideAllSubviews();

            var enterLiveSaleView = FindViewById<EnterLiveSaleView>(Resource.Id.enter_live_sale_container);
            if (enterLiveSaleView == null)
            {
                enterLiveSaleView = new EnterLiveSaleView(Context)
                {
                    Id = Resource.Id.enter_live_sale_container,
                    Visibility = ViewStates.Gone
                };

                AddView(enterLiveSaleView, ChildrenLayoutParams);
            }

            enterLiveSaleView.Bind(enterLiveSaleViewModel);

            StartDelayedTransition();
            enterLiveSaleView.Visibility = ViewStates.Visible;
        }

        public void NavigateToViewInvoice(OpenInvoiceViewModel openInvoiceViewModel)
        {
            HideAllSubviews();

            var openInvoice = FindViewById<OpenInvoiceView>(Resource.Id.open_invoice_container);
            if (openInvoice == null)
            {
                openInvoice = new OpenInvoiceView(Context)
                {
                    Id = Resource.Id.open_invoice_container,
                    Visibility = ViewStates.Gone
                };

                AddView(openInvoice, ChildrenLayoutParams);
            }

            openInvoice.Bind(openInvoiceViewModel);

            StartDelayedTransition();
            openInvoice.Visibility = ViewStates.Visible;
        }

        public void NavigateToBidConfirmationView(BidConfirmationViewModel bidConfirmationViewModel)
        {
            HideAllSubviews();

            var bidConfirmationView = FindViewById<BidConfirmationView>(Resource.Id.bid_confirmation_container);

            if (bidConfirmationView == null)
            {
                bidConfirmationView = new BidConfirmationView(Context)
                {
                    Id = Resource.Id.bid_confirmation_container,
                    Visibility = ViewStates.Gone
                };

                AddView(bidConfirmationView, ChildrenLayoutParams);
            }

            bidConfirmationView.Bind(bidConfirmationViewModel);

            StartDelayedTransition();
            bidConfirmationView.Visibility = ViewStates.Visible;
        }

        public void SafeDispose()
        {
            // Releases the bindings and the retry click command attached in Bind.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();

            // Only direct children that implement ISafeDisposable are passed the call, which
            // includes panels created by the Navigate methods when they implement it.
            for (int index = 0; index < ChildCount; index++)
            {
                if (GetChildAt(index) is ISafeDisposable view)
                {
                    view.SafeDispose();
                }
            }
        }

        void Initialize()
        {
            // Attached to this view, so the layout's views become its children. Context must be an
            // Activity or the cast throws.
            var view = ((Activity)Context).LayoutInflater.Inflate(Resource.Layout.component_bidding_info, this, true);

            _loadingView = view.FindViewById(Resource.Id.bidding_info_loading_content);
            _loadingTitleTextView = view.FindViewById<TextView>(Resource.Id.bidding_info_loading_title);
            _loadingMessageTextView = view.FindViewById<TextView>(Resource.Id.bidding_info_loading_message);

            _errorView = view.FindViewById(Resource.Id.bidding_error_content);
            _errorTitleTextView = view.FindViewById<TextView>(Resource.Id.bidding_info_error_title);
            _errorRetryButton = view.FindViewById<TextView>(Resource.Id.bidding_info_error_try_again);
        }

        void HandleBiddingInfoLoadingState()
        {
            // A flag turning false changes nothing, and whatever panel is showing stays.
            if (_viewModel.ViewState.Loading)
            {
                HideAllSubviews();
                StartDelayedTransition();
                _loadingView.Visibility = ViewStates.Visible;
            }
        }

        void HandleNoBiddingInfoState()
        {
            // No content leaves every child hidden, so the view collapses to nothing.
            if (_viewModel.ViewState.NoContent)
            {
                StartDelayedTransition();
                HideAllSubviews();
            }
        }

        void HandleBiddingInfoErrorState()
        {
            if (_viewModel.ViewState.Error)
            {
                HideAllSubviews();
                StartDelayedTransition();
                _errorView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Hides every direct child, including the inflated layout and any created panels.
        /// </summary>
        void HideAllSubviews()
        {
            for (var index = 0; index < ChildCount; index++)
            {
                GetChildAt(index).Visibility = ViewStates.Gone;
            }
        }

        void StartDelayedTransition()
        {
            // ChangeBounds targets only this view and is begun on the parent, so the next layout
            // change of this view animates. The parent must be a ViewGroup for the cast to
            // succeed.
            var transition = new ChangeBounds();
            transition.AddTarget(this);
            TransitionManager.BeginDelayedTransition((ViewGroup)Parent, transition);
        }
    }
}
