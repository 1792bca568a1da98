/*
 * Shows one vehicle's details screen as an Android fragment driven by VehicleDetailsViewModel.
 * OnCreate rebuilds the view model from JSON-serialized input stored in the fragment arguments.
 * OnCreateView then looks up each section's views and wires one-time texts, MVVM Light bindings
 * and click commands to them. Most sections refresh together when InventoryDetails changes, while
 * buying options, proxy bidding, notes, images and the overall loading, error and content state
 * react to their own view-model properties. Between OnStart and OnStop the fragment is the view
 * model's navigation service, turning its requests into fragments, dialogs, activities and
 * activity-result launches. Every binding and command hookup is collected in two lists that
 * OnDestroyView detaches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Snackbar;
using Square.Picasso;
using AndroidX.Activity.Result.Contract;
using static AndroidX.Activity.Result.Contract.ActivityResultContracts;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Fragments.ProxyBids;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using RenleMex.BuyerApp.Droid.Views;
using Plugin.Settings.Abstractions;
using TaskStackBuilder = AndroidX.Core.App.TaskStackBuilder;
using View = Android.Views.View;
using RenleMex.BuyerApp.Core.ViewModels;
using Task = System.Threading.Tasks.Task;
using AndroidX.Core.App;
using AndroidX.Activity.Result;
using BuyerApp = RenleMex.BuyerApp.Droid.BuyerApp;
using static RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding.BiddingInfoView;
using RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Resx;
using AndroidX.CoordinatorLayout.Widget;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;
using RenleMex.BuyerApp.Core.Views;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    /// <summary>
    /// Implements the view model's navigation interfaces so the view model can call back into this
    /// fragment for every screen change. It also listens for fragment results so a confirmation
    /// made in ListingChangesFragment can reach the view model.
    /// </summary>
    public class VehicleDetailsFragment : NavigationChildFragment, VehicleDetailsViewModel.INavigationService, IVehiclePricesNavigationService, IVehicleDetailsReportNavigationService, IVehicleNoteNavigationService, IVehicleImageGalleryNavigationService, ILiveSaleNavigationService, ITermsAndConditionsNavigation, IFragmentResultListener
    {
        /// <summary>
        /// Divider between the buy-now and bid-now sections; HandleBuyingOptionsVisibilityChanged
        /// shows it only when both sections are shown.
        /// </summary>
        private View _buyingOptionsSeparator;
        private ViewGroup _buyingOptionsSectionRoot;
        private LinearLayout _buyingOptionsLoadingView;
        private TextView _buyingOptionsLoadingTitle;
        private TextView _buyingOptionsLoadingMessage;
        private LinearLayout _buyingOptionsErrorView;
        private TextView _buyingOptionsErrorTitle;
        private TextView _buyingOptionsErrorButton;
        private LinearLayout _buyingOptionsNoContentView;
        private TextView _buyingOptionsNoContentTitle;
        private TextView _buyingOptionsAvailabilityLabel;
        private TextView _buyingOptionsAvailabilityDate;
        /// <summary>
        /// Block shown after a buy-now purchase; its visibility follows HasPurchasedWithBuyNow.
        /// </summary>
        private RelativeLayout _buyNowConfirmationSection;
        private TextView _buyNowConfirmationTitle;
        private TextView _buyNowWonPrice;
        private TextView _buyNowFees;
        private TextView _buyNowWonTitle;
        private TextView _buyNowWonMessage;
        private TextView _purchasesNavigationButton;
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
        /// <summary>
        /// Bid entry control of the buying-options section, bound to
        /// BuyingOptionsBidInputViewModel; it is a different view from the proxy-bid section's
        /// _bidInputView.
        /// </summary>
        private BidInputView _buyingOptionsBidInputView;

        /// <summary>
        /// Resolves each buying-options view from the inflated layout. It must run before
        /// SetupVehicleBuyingOptionsBindings, which uses these fields without null checks.
        /// _buyNowWonTitle and _buyNowWonMessage are looked up by the generic title and message
        /// ids, so each gets the first view with that id found under rootView.
        /// </summary>
        void SetupVehicleBuyingOptionsFields(View rootView)
        {
            _buyingOptionsSeparator = rootView.FindViewById<View>(Resource.Id.vehicle_details_bnbn_separator);
            _buyingOptionsSectionRoot = rootView.FindViewById<ViewGroup>(Resource.Id.vehicle_details_bnbn);
            _buyingOptionsLoadingView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_bnbn_loading);
            _buyingOptionsLoadingTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_title_full_on_content);
            _buyingOptionsLoadingMessage = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_message_full_on_content);
            _buyingOptionsErrorView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_bnbn_error);
            _buyingOptionsErrorTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_error_title);
            _buyingOptionsErrorButton = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_button);
            _buyingOptionsErrorView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_bnbn_error);
            _buyingOptionsErrorTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_error_title);
            _buyingOptionsErrorButton = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_button);
            _buyingOptionsNoContentView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_bnbn_no_content);
            _buyingOptionsNoContentTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_no_buying_options_title);
            _buyingOptionsAvailabilityLabel = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_footer_label);
            _buyingOptionsAvailabilityDate = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bnbn_footer_date);
            _buyNowConfirmationSection = rootView.FindViewById<RelativeLayout>(Resource.Id.vehicle_details_buy_now_confirmation);
            _buyNowConfirmationTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_buy_now_confirmation_title);
            _buyNowWonPrice = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_buy_now_confirmation_price);
            _buyNowFees = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_buy_now_confirmation_fees);
            _buyNowWonTitle = rootView.FindViewById<TextView>(Resource.Id.title);
            _buyNowWonMessage = rootView.FindViewById<TextView>(Resource.Id.message);
            _purchasesNavigationButton = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_buy_now_purchases_navigation);
            _buyNowSection = rootView.FindViewById<RelativeLayout>(Resource.Id.vehicle_details_buy_now);
            _buyNowTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_buy_now_title);
            _buyNowButton = rootView.FindViewById<Button>(Resource.Id.vehicle_details_buy_now_button);
            _bidNowSection = rootView.FindViewById<RelativeLayout>(Resource.Id.vehicle_details_bid_now);
            _bidNowTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_title);
            _bidIncrement = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_increments);
            _currentBidStatus = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_current_bid_status);
            _currentBidAmount = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_current_bid_amount);
            _currentBidReserveStatus = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_current_bid_reserve_status);
            _myMaxBidStatus = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_now_current_bid_my_bid);
            _bidNowButton = rootView.FindViewById<Button>(Resource.Id.place_bid_button);
            _bidWarningTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_bid_warning);
            _buyingOptionsBidInputView = rootView.FindViewById<BidInputView>(Resource.Id.bid_input_view);
        }

        /// <summary>
        /// Copies fixed labels once and binds the values that change during a sale one way from the
        /// view model. Section visibility is driven by WhenSourceChanges callbacks rather than by
        /// direct bindings, because each callback has to coordinate several views at once.
        /// </summary>
        void SetupVehicleBuyingOptionsBindings()
        {
            _buyingOptionsLoadingTitle.Text = _viewModel.LoadingTitle;
            _buyingOptionsLoadingMessage.Text = _viewModel.LoadingMessage;
            _buyingOptionsErrorButton.Text = _viewModel.RetryLoadingBuyingOptionsButtonTitle;
            _buyingOptionsNoContentTitle.Text = _viewModel.BuyingOptionsNoContentTitle;
            _buyNowTitle.Text = _viewModel.BuyNowLabelText;
            _bidNowTitle.Text = _viewModel.BidNowLabelText;
            _buyNowConfirmationTitle.Text = _viewModel.BuyNowSuccessTitle;
            _buyNowFees.Text = _viewModel.BuyNowSuccessExclFees;
            _buyNowWonTitle.Text = _viewModel.BuyNowSuccessContentTitle;
            _buyNowWonMessage.Text = _viewModel.BuyNowSuccessDetails;
            _purchasesNavigationButton.Text = _viewModel.BuyNowSuccessButtonText;

            // Each binding is stored in _bindings so that OnDestroyView can detach it together
            // with the rest.
            _bindings.Add(this.SetBinding(() => _viewModel.BuyNowSuccessPrice, () => _buyNowWonPrice.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyNowButtonText, () => _buyNowButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BidNowButtonText, () => _bidNowButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsAvailabilityLabel, () => _buyingOptionsAvailabilityLabel.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsAvailabilityDate, () => _buyingOptionsAvailabilityDate.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.MyMaxProxyBidText, () => _myMaxBidStatus.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsIncrementLabel, () => _bidIncrement.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsBidWarningText, () => _bidWarningTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentBidStatus, () => _currentBidStatus.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentBidReserveStatus, () => _currentBidReserveStatus.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.FormattedCurrentBidAmount, () => _currentBidAmount.Text));
            // The three view-state flags share one section. Each handler toggles only its own
            // panel, so loading, error and no-content panels are switched independently as the
            // state moves.
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.BuyingOptionsViewState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ReserveMet).WhenSourceChanges(HandleReserveMetChanged));
            // HasBuyNow and HasBidNow both call the same handler because the separator depends on
            // the pair of flags, not on either flag alone.
            _bindings.Add(this.SetBinding(() => _viewModel.HasBuyNow).WhenSourceChanges(HandleBuyingOptionsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.HasBidNow).WhenSourceChanges(HandleBuyingOptionsVisibilityChanged));
            // A buy-now purchase re-runs the handler that matches the current buying-options
            // state, so the confirmation and the section panels stay consistent.
            _bindings.Add(this.SetBinding(() => _viewModel.HasPurchasedWithBuyNow).WhenSourceChanges(HandleConfirmationVisibilityChanged));
            // The bid warning line is collapsed through the Gone converter whenever the view model
            // says not to show it.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBuyingOptionsBidWarningMessage, () => _bidWarningTextView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // Each command hookup returns an EventToCommandInfo that is kept for detaching in
            // OnDestroyView.
            _eventToCommandInfo.Add(_buyNowButton.SetDetachableCommand(_viewModel.BuyNowCommand));
            _eventToCommandInfo.Add(_bidNowButton.SetDetachableCommand(_viewModel.BidNowCommand));
            _eventToCommandInfo.Add(_buyingOptionsErrorButton.SetDetachableClickCommand(_viewModel.RetryLoadingBuyingOptionsCommand));
            _eventToCommandInfo.Add(_purchasesNavigationButton.SetDetachableClickCommand(_viewModel.NavigateToPurchasesCommand));

            // The bid input view binds itself to its own child view model rather than through
            // _bindings.
            _buyingOptionsBidInputView.Bind(_viewModel.BuyingOptionsBidInputViewModel);
        }

        /// <summary>
        /// Shows or collapses the purchase confirmation, then re-applies the panel handler for the
        /// current buying-options state. A state change that arrived before the purchase flag
        /// changed is therefore reflected again afterwards.
        /// </summary>
        void HandleConfirmationVisibilityChanged()
        {
            _buyNowConfirmationSection.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasPurchasedWithBuyNow);

            // The order of the checks decides precedence. If HasContent is true, only the buy-now
            // and bid-now sections are refreshed, even if another flag is also set. If none of the
            // four flags is set, nothing else changes.
            if (_viewModel.BuyingOptionsViewState.HasContent)
                HandleBuyingOptionsVisibilityChanged();
            else if (_viewModel.BuyingOptionsViewState.NoContent)
                HandleNoContentVisibilityChanged();
            else if (_viewModel.BuyingOptionsViewState.Error)
                HandleErrorVisibilityChanged();
            else if (_viewModel.BuyingOptionsViewState.Loading)
                HandleLoadingVisibilityChanged();
        }

        /// <summary>
        /// Shows each section when its flag is set, and shows the separator only when both are set.
        /// Example: HasBuyNow true and HasBidNow false gives buy-now visible, bid-now gone and
        /// separator gone.
        /// </summary>
        void HandleBuyingOptionsVisibilityChanged()
        {
            _buyNowSection.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasBuyNow);
            _bidNowSection.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasBidNow);
            _buyingOptionsSeparator.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasBuyNow && _viewModel.HasBidNow);
        }

        /// <summary>
        /// Colors the current bid amount green once the reserve is met and orange otherwise. The
        /// color is resolved through the fragment's Context, so this must run while the fragment is
        /// attached.
        /// </summary>
        void HandleReserveMetChanged()
        {
            if (_viewModel.ReserveMet)
                _currentBidAmount.SetTextColor(Context.GetColorCompat(Resource.Color.status_green));
            else
                _currentBidAmount.SetTextColor(Context.GetColorCompat(Resource.Color.dusty_orange));
        }

        /// <summary>
        /// Shows or hides the whole error panel from the Error flag and refreshes its title each
        /// time the panel is shown.
        /// </summary>
        void HandleErrorVisibilityChanged()
        {
            if (_viewModel.BuyingOptionsViewState.Error)
            {
                // For a vehicle that cannot be found, a retry would not help, so the retry button
                // is collapsed. This method only ever hides it.
                if (_viewModel.ShouldDisplayVehicleNotFoundError)
                    _buyingOptionsErrorButton.Visibility = ViewStates.Gone;

                _buyingOptionsErrorTitle.Text = _viewModel.BuyingOptionsErrorTitle;
                _buyingOptionsErrorView.Visibility = ViewStates.Visible;
            }
            else
                _buyingOptionsErrorView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// When there is no content, both offer sections and their separator are forced to Gone
        /// before the no-content message appears. When the flag clears, only the message is hidden,
        /// and showing the sections again is left to HandleBuyingOptionsVisibilityChanged.
        /// </summary>
        void HandleNoContentVisibilityChanged()
        {
            if (_viewModel.BuyingOptionsViewState.NoContent)
            {
                _buyNowSection.Visibility = ViewStates.Gone;
                _bidNowSection.Visibility = ViewStates.Gone;
                _buyingOptionsSeparator.Visibility = ViewStates.Gone;
                _buyingOptionsNoContentView.Visibility = ViewStates.Visible;
            }
            else
                _buyingOptionsNoContentView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Toggles only the loading panel; the other panels are handled by their own callbacks.
        /// </summary>
        void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.BuyingOptionsViewState.Loading)
                _buyingOptionsLoadingView.Visibility = ViewStates.Visible;
            else
                _buyingOptionsLoadingView.Visibility = ViewStates.Gone;
        }
        
        #region IVehicleDetailsReportNavigationService implementation  

        /// <summary>
        /// Opens the report as a PDF through the hosting activity. The as-cast expects an
        /// AppCompatActivity host.
        /// </summary>
        public void NavigateToReport(VehicleDetailsReportViewInput vehicleDetailsReportViewInput)
        {
            (Activity as AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        }

        #endregion

        #region IVehiclePricesNavigationService implementation 

        /// <summary>
        /// Pushes the prices screen onto the navigation parent's stack inside the same activity.
        /// </summary>
        public void NavigateToVehiclePrices(VehiclePricesViewInput vehicleDetailsAllPricesViewInput)
        {
            NavigationParent.PresentFragment(VehiclePricesFragment.NewInstance(vehicleDetailsAllPricesViewInput));
        }

        #endregion

        /// <summary>
        /// Same in-activity navigation as the prices screen, but for the spec check input.
        /// </summary>
        public void NavigateToSpecCheck(HpiInput input)
        {
            NavigationParent.PresentFragment(VehicleHpiSpecCheckFragment.NewInstance(input));
        }

        #region IVehicleNoteNavigationService implementation 

        /// <summary>
        /// The notes editor is a separate activity, started through its own static helper with the
        /// hosting activity.
        /// </summary>
        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput)
        {
            VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);
        }

        #endregion
        
        /// <summary>
        /// Factory that stores the input as JSON in the fragment's Arguments bundle. Android keeps
        /// Arguments when it recreates the fragment, so OnCreate can always read the input back
        /// under the same key.
        /// </summary>
        public static VehicleDetailsFragment NewInstance(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            var fragment = new VehicleDetailsFragment();
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(ViewInputKey, vehicleDetailsViewInput);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Shared by NewInstance, which writes the input, and OnCreate, which reads it; both must
        /// use this one key.
        /// </summary>
        const string ViewInputKey = "VehicleDetailsViewInput";
        /// <summary>
        /// Created in OnCreate and used by every other member, so nothing that touches it may run
        /// before OnCreate.
        /// </summary>
        VehicleDetailsViewModel _viewModel;

        private ViewAnimator _mainViewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private LinearLayout _headerView;
        private ImageView _headerLeftImageView;
        private TextView _headerLeftTextView;
        private ImageView _headerRightImageView;
        private TextView _headerRightTextView;
        private SlidingViewContainer _slidingViewContainer;
        private ViewGroup _suspendedBidsBanner;
        private TextView _suspendedBidsMessage;
        private TextView _suspendedBidsButton;
        private ScrollView _contentScrollView;
        private TextView _vehicleDetailsTextViewTitle;
        private BiddingInfoView _biddingInfoView;

        /// <summary>
        /// Restores the view input from Arguments, gets the view model, registers both
        /// activity-result launchers, sets the menu and tells the view model the view has loaded.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var vehicleDetailsViewInput = Arguments.GetFromSerializedJson<VehicleDetailsViewInput>(ViewInputKey);
            // The lambda passed to Get builds the view model from the deserialized input;
            // ViewModelProviders.Of(this) ties the lookup to this fragment.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateVehicleDetailsViewModel(vehicleDetailsViewInput));

            // AndroidX requires activity-result launchers to be registered before the fragment is
            // started, which is why both are registered here and not when navigation happens.
            _imageGalleryResultLauncher = RegisterForActivityResult(
                new StartActivityForResult(), new OnActivityResultCallback(OnImageGalleryActivityResult));
            _termsAndConditionsResultLauncher = RegisterForActivityResult(
                new StartActivityForResult(), new OnActivityResultCallback(OnTermsConditionsActivityResult));

            // Menu resource for this screen, set before the view exists.
            MenuId = Resource.Menu.vehicle_details_menu;

            // Called once per OnCreate, before any view is built; per-appearance work is left to
            // ViewWillAppear in OnStart.
            _viewModel.ViewDidLoad();
        }

        /// <summary>
        /// Becomes the view model's navigation service while the fragment is started, then lets the
        /// view model refresh. This is async void, so OnStart returns before ViewWillAppear
        /// finishes and any exception it throws is not caught here.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();
            _viewModel.NavigationService = this;
            await _viewModel.ViewWillAppear();
        }

        /// <summary>
        /// Clearing the navigation service on stop means view-model navigation requests made while
        /// the fragment is stopped have no fragment to act on.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// Inflates the layout without attaching it to the container, finds the top-level views,
        /// runs each section's field setup, then wires all bindings. The field setups must all
        /// finish before SetBindings, because the binding setups read fields from several sections,
        /// such as _proxyBidSectionRoot.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.vehicle_details_fragment, container, false);
            _mainViewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.vehicleDetailsViewStateAnimator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.vehicle_details_loading);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.vehicle_details_error);
            _headerView = view.FindViewById<LinearLayout>(Resource.Id.vehicleDetailsHeader);
            _headerLeftImageView = view.FindViewById<ImageView>(Resource.Id.vehicleDetailsHeaderLeftImg);
            _headerLeftTextView = view.FindViewById<TextView>(Resource.Id.vehicleDetailsHeaderLeftText);
            _headerRightImageView = view.FindViewById<ImageView>(Resource.Id.vehicleDetailsHeaderRightImg);
            _headerRightTextView = view.FindViewById<TextView>(Resource.Id.vehicleDetailsHeaderRightText);
            _slidingViewContainer = view.FindViewById<SlidingViewContainer>(Resource.Id.sliding_view_container);
            _suspendedBidsBanner = view.FindViewById<ViewGroup>(Resource.Id.suspended_bids_banner);
            _suspendedBidsMessage = view.FindViewById<TextView>(Resource.Id.suspended_bids_message);
            _suspendedBidsButton = view.FindViewById<TextView>(Resource.Id.suspended_bids_button);
            _contentScrollView = view.FindViewById<ScrollView>(Resource.Id.content_scroll_view);
            _vehicleDetailsTextViewTitle = view.FindViewById<TextView>(Resource.Id.vehicle_details_text_view_title);
            _biddingInfoView = view.FindViewById<BiddingInfoView>(Resource.Id.bidding_info_view);
            // The bidding info view calls back into this fragment to open terms and conditions;
            // OnDestroyView clears this reference.
            _biddingInfoView.TermsAndConditionsNavigation = this;

            // Only field lookup happens in these calls. Order among them does not matter, but all
            // of them must come before SetBindings.
            SetupVehicleImagesFields(view);
            SetupVehicleDescriptionFields(view);
            SetupVehicleReportsFields(view);
            SetupVehicleSoldPriceFields(view);
            SetupVehicleNoteFields(view);
            SetupVehicleSaleInfoFields(view);
            SetupVehicleBuyingOptionsFields(view);
            SetupVehicleProxyBidFields(view);
            SetupVehicleSpecificationFields(view);
            SetupVehicleDeclarationsFields(view);
            SetupVehicleOwnershipFields(view);
            SetupVehicleServiceHistoryFields(view);
            SetupVehicleEquipmentFields(view);

            // Runs after all fields are set, so the binding setups never see an unassigned view.
            SetBindings();

            // Listens on the activity's fragment manager for results keyed by the
            // ListingChangesFragment name. Passing this as lifecycle owner ties the listener to
            // the fragment's lifecycle.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(ListingChangesFragment), this, this);

            return view;
        }

        /// <summary>
        /// Every MVVM Light binding the fragment creates, collected so OnDestroyView can detach
        /// them all at once.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Every command hookup on a button or text view, collected for the same reason as
        /// _bindings.
        /// </summary>
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// Detaches bindings and command hookups and disposes the views that hold view-model
        /// subscriptions, so the view model no longer drives views of a destroyed layout. The
        /// bidding info view's navigation reference is cleared before that view is disposed.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            _imagesAdapter.SafeDispose();
            _biddingInfoView.TermsAndConditionsNavigation = null;
            _bidInputView.SafeDispose();
            _biddingInfoView.SafeDispose();
        }

        /// <summary>
        /// Notifies the view model before the base teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            _viewModel.OnVehicleDetailsClosed();
            base.OnDestroy();
        }

        #region Navigation

        /// <summary>
        /// Launcher registered in OnCreate; its result goes to OnTermsConditionsActivityResult.
        /// </summary>
        AndroidX.Activity.Result.ActivityResultLauncher _termsAndConditionsResultLauncher;

        /// <summary>
        /// Starts terms and conditions through the registered launcher so its result can be read
        /// back.
        /// </summary>
        public void NavigateToTermsAndConditionActivity(TermsAndConditionsViewInput termsAndConditionsViewInput)
        {
            var intent = TermsAndConditionsActivity.NewIntent(Context, termsAndConditionsViewInput);
            _termsAndConditionsResultLauncher.Launch(intent);
        }

        /// <summary>
        /// Forwards acceptance to the bidding info view only when the activity returned Ok and its
        /// intent reports acceptance. A cancelled or declined result changes nothing.
        /// </summary>
        void OnTermsConditionsActivityResult(Java.Lang.Object result)
        {
            var activityResult = result as ActivityResult;
            if (activityResult.ResultCode == (int)Android.App.Result.Ok && TermsAndConditionsActivity.IsAcceptedIntent(activityResult.Data))
                _biddingInfoView.OnTermsAndConditionsAccepted();
        }

        /// <summary>
        /// Starts the live sale as a normal activity, then applies the fade-in and fade-out
        /// animations to the transition just started.
        /// </summary>
        public void NavigateToLiveSale(LiveSaleViewInput liveSaleViewInput)
        {
            var intent = LiveSaleActivity.NewIntent(Activity, liveSaleViewInput);
            Activity.StartActivity(intent);
            Activity.OverrideTransition(Resource.Animation.live_sale_fade_in, Resource.Animation.fade_out);
        }

        /// <summary>
        /// Shows invoice details as a dialog-style fragment on the child fragment manager, under a
        /// fixed tag.
        /// </summary>
        public void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input)
        {
            var fragment = InvoiceDetailsFragment.NewInstance(input);
            fragment.Show(ChildFragmentManager, "InvoiceDetailsFragment");
        }

        /// <summary>
        /// Shows the EV battery details dialog on the parent fragment manager, tagged with its
        /// class name.
        /// </summary>
        public void NavigateToEVDetails(EVBatteryGradeDetailsViewModel.Input input)
        {
            var dialog = EVBatteryGradeDetailsFragment.NewInstance(input);
            dialog.Show(ParentFragmentManager, nameof(EVBatteryGradeDetailsFragment));
        }

        /// <summary>
        /// Delegates to the host activity; the as-cast expects a HomeActivity host.
        /// </summary>
        public void NavigateToPurchases()
        {
            (Activity as HomeActivity).NavigateToPurchases();
        }

        #endregion

        #region Image gallery 

        #region Image Gallery

        /// <summary>
        /// Launcher registered in OnCreate; its result goes to OnImageGalleryActivityResult.
        /// </summary>
        AndroidX.Activity.Result.ActivityResultLauncher _imageGalleryResultLauncher;
        /// <summary>
        /// Opens the full-screen gallery through the launcher so the last viewed image index can
        /// come back.
        /// </summary>
        public void NavigateToImageGallery(VehicleImageGalleryInput vehicleImageGalleryInput)
        {
            var intent = VehicleImageGalleryActivity.NewIntent(Activity, vehicleImageGalleryInput);
            _imageGalleryResultLauncher.Launch(intent);
        }

        /// <summary>
        /// Reports the gallery's last viewed index to the view model, which can move the pager
        /// through the CurrentlyVisibleImage binding.
        /// </summary>
        void OnImageGalleryActivityResult(Java.Lang.Object result)
        {
            var activityResult = result as ActivityResult;
            // A missing result intent makes the expression null, and ?? false turns that into
            // false, so the view model is told nothing. The fallback index 0 is only used if the
            // extra exists but is not an int.
            if (activityResult.Data?.HasExtra(VehicleImageGalleryActivity.LastIndexKey) ?? false)
            {
                _viewModel.OnImageGalleryDismissed(
                    activityResult.Data.GetIntExtra(VehicleImageGalleryActivity.LastIndexKey, 0));
            }
        }

        #endregion

        /// <summary>
        /// The upgrade link is opened by the app object, outside this fragment's navigation stack.
        /// </summary>
        public void NavigateToUpgradeAccount(string upgradeAccountLink)
        {
            BuyerApp.Current.OpenUrl(upgradeAccountLink);
        }

        /// <summary>
        /// Shows listing changes as a dialog on the parent fragment manager. Its confirmation comes
        /// back through OnFragmentResult under the same class-name key.
        /// </summary>
        public void NavigateToListingChanges(ListingChangesViewModel.Input input)
        {
            var fragment = ListingChangesFragment.NewInstance(input);
            fragment.Show(ParentFragmentManager, nameof(ListingChangesFragment));
        }

        /// <summary>
        /// Shows a long snackbar in the app's colors, attached to the main animator and anchored so
        /// it appears above the bidding info view rather than over it.
        /// </summary>
        public void ShowProxyBidModifiedSnackbar(string snackbarMessage)
        {
            var snackbar = Snackbar.Make(_mainViewAnimator, snackbarMessage, Snackbar.LengthLong);
            snackbar.SetTextColor(Context.GetColorCompat(Resource.Color.snackbar_message_color));
            snackbar.SetBackgroundTint(Context.GetColorCompat(Resource.Color.dark_header_background));
            snackbar.SetAnchorView(_biddingInfoView);
            snackbar.Show();
        }

        /// <summary>
        /// Scrolls the content so the proxy-bid section is at the top, then opens that section's
        /// bid input popup. The two 50 ms pauses let pending layout run before Top is read and
        /// before the popup opens. This is async void, so the caller does not wait for it.
        /// </summary>
        public async void ScrollToBiddingSectionAndOpenEditBidControl()
        {
            await Task.Delay(50);
            _contentScrollView.ScrollTo(0, _proxyBidSectionRoot.Top);
            await Task.Delay(50);
            // View may be gone after the delay, so the lookup and the popup call are
            // null-conditional.
            var bindingView = View?.FindViewById<BidInputView>(Resource.Id.vehicle_details_proxy_bid_input);
            bindingView?.DisplayInputPopup();
        }

        /// <summary>
        /// Only results under the ListingChangesFragment key are handled; any other key is ignored.
        /// </summary>
        public void OnFragmentResult(string key, Bundle bundle)
        {
            if (key == nameof(ListingChangesFragment))
                _viewModel.OnSuspendedBidConfirmation();
        }

        #endregion

        /// <summary>
        /// Sets one-time texts and commands for the page shell, binds the overall state and the
        /// section visibility, then runs each section's binding setup. The suspended-bids button
        /// command is hooked last.
        /// </summary>
        void SetBindings()
        {
            Title = _viewModel.VehicleDetailsTitle;
            _vehicleDetailsTextViewTitle.Text = _viewModel.VehicleDetailsTitle;
            // The sale header is hidden on a post-sale page and shown otherwise; this is decided
            // once, not bound.
            _headerView.Visibility = _viewModel.IsVdpPostSale ? ViewStates.Gone : ViewStates.Visible;
            _biddingInfoView.Bind(_viewModel.BiddingInfoViewModel);
            _loadingView.Title = _viewModel.LoadingViewText;
            _errorView.MessageText = _viewModel.ErrorViewDetails;
            // The error view's retry runs the view model's RetryCommand directly, without an entry
            // in _eventToCommandInfo.
            _errorView.SetCommand(_viewModel.RetryCommand);
            _suspendedBidsMessage.Text = _viewModel.SuspendedBidBannerText;
            _suspendedBidsButton.Text = _viewModel.SuspendedBidBannerButtonTitle;

            _bindings.Add(this.SetBinding(() => _viewModel.ErrorViewTitle,
                () => _errorView.TitleText));
            _bindings.Add(this.SetBinding(() => _viewModel.HeaderLeftLabelText, 
                () => _headerLeftTextView.Text));
            // Switches the main animator between the loading, error and content children whenever
            // the overall state changes.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.CurrentState).WhenSourceChanges(HandleViewStateChanged));
            // The proxy-bid and buying-options sections collapse completely when the view model
            // says not to show them.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayProxyBiddingSection, () => _proxyBidSectionRoot.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBNBNSection, () => _buyingOptionsSectionRoot.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            // A new InventoryDetails value refreshes every section that depends on it, through
            // UpdateWithInventoryDetails.
            _bindings.Add(this.SetBinding(() => _viewModel.InventoryDetails).WhenSourceChanges(UpdateWithInventoryDetails));
            // Only changes to the regular header text trigger this; a change to the medium text
            // alone does not re-run it.
            _bindings.Add(this.SetBinding(() => _viewModel.HeaderRightLabelRegularText)
                .WhenSourceChanges(FormatSaleLocationInfo));
            // The suspended-bids banner slides in or out when its flag changes.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySuspendedBidsBanner)
                .WhenSourceChanges(HandleSlidingView));

            SetupVehicleImagesBindings();
            SetupVehicleDescriptionBindings();
            SetupVehicleReportsBindings();
            SetupVehicleNoteBindings();
            SetupVehicleSaleInfoBindings();
            SetupVehicleSoldPriceBindings();
            SetupVehicleBuyingOptionsBindings();
            SetupVehicleProxyBidBindings();
            SetupVehicleSpecificationBindings();
            SetupVehicleDeclarationsBindings();
            SetupOwnershipBindings();
            SetupServiceHistoryBindings();
            SetupVehicleEquipmentBindings();

            _eventToCommandInfo.Add(_suspendedBidsButton.SetDetachableClickCommand(_viewModel.ViewChangesCommand));
        }

        /// <summary>
        /// Refreshes every inventory-dependent section in turn. Each update reads the view model's
        /// current values, so the order does not change the result.
        /// </summary>
        void UpdateWithInventoryDetails()
        {
            UpdateImagesSectionWithInventoryDetails();
            UpdateDescriptionSectionWithInventoryDetails();
            UpdateSaleInfoWithInventoryDetails();
            UpdateReportsSectionWithInventoryDetails();
            UpdateOwnershipSectionWithInventoryDetails();
            UpdateServiceHistorySectionWithInventoryDetails();
            UpdateDeclarationsSectionWithInventoryDetails();
            UpdateSpecificationSectionWithInventoryDetails();
            UpdateEquipmentSectionWithInventoryDetails();
        }

        /// <summary>
        /// Fills the header's right label and refreshes the header color and the left icon.
        /// </summary>
        void FormatSaleLocationInfo()
        {
            // With no medium text, the regular text is shown as it is, with no comma and no bold
            // part.
            if (string.IsNullOrEmpty(_viewModel.HeaderRightLabelMediumText))
            {
                _headerRightTextView.Text = _viewModel.HeaderRightLabelRegularText;
            }
            else
            {
                // Otherwise both parts are joined with a comma and the medium part is bolded. For
                // example, "Leeds" and "Hall 2" give "Leeds, " followed by a bold "Hall 2". The
                // texts go into HTML unescaped.
                _headerRightTextView.TextFormatted = Helpers.HtmlCompat.FromHtml(
                    $"{_viewModel.HeaderRightLabelRegularText}, <b>{_viewModel.HeaderRightLabelMediumText}</b>");
            }

            // Header color and icon come from HeaderViewModel and are refreshed only when the
            // regular header text changes.
            _headerView.SetBackgroundColor(_viewModel.HeaderViewModel.GetTimelineColor(Activity));
            _headerLeftImageView.SetImageResource(_viewModel.HeaderViewModel.GetVehicleDetailsHeaderDrawableId());
        }

        /// <summary>
        /// Shows the banner container with ShowAnimated when the flag is set and hides it with
        /// HideAnimated otherwise.
        /// </summary>
        void HandleSlidingView()
        {
            if (_viewModel.ShouldDisplaySuspendedBidsBanner)
                _slidingViewContainer.ShowAnimated(true);
            else
                _slidingViewContainer.HideAnimated(false);
        }
        
        /// <summary>
        /// Maps each overall state to one animator child. Any state other than Loading, Error or
        /// Content leaves the current child shown.
        /// </summary>
        void HandleViewStateChanged()
        {
            switch (_viewModel.ViewState.CurrentState)
            {
                case State.Loading:
                    _mainViewAnimator.SetDisplayedChildById(_loadingView.Id);
                    break;
                case State.Error:
                    _mainViewAnimator.SetDisplayedChildById(_errorView.Id);

                    // A vehicle that cannot be found gets no message and no retry button, because
                    // retrying would not bring it back.
                    _errorView.SetMessageVisibility(!_viewModel.ShouldDisplayVehicleNotFoundError);
                    _errorView.SetActionButtonVisibility(!_viewModel.ShouldDisplayVehicleNotFoundError);

                    // The image is swapped only in the not-found case; other errors keep the error
                    // view's current image.
                    if (_viewModel.ShouldDisplayVehicleNotFoundError)
                        _errorView.SetImage(Resource.Drawable.car_flat_failed);

                    break;
                case State.Content:
                    _mainViewAnimator.SetDisplayedChildById(Resource.Id.vehicle_details_content);
                    break;
            }
        }

        #region Declarations Section

        private TextView _declarationsSectionTitle;
        private TextView _noDeclarationsTextView;
        private RecyclerView _declarationsRecyclerView;
        /// <summary>
        /// Adapter built from the view model's DeclarationsEntries, so the list follows changes to
        /// that collection.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<VehicleDetailsElementViewModel> _recyclerViewAdapter;


        /// <summary>
        /// Finds the declarations views and sets up a two-column grid whose adapter renders each
        /// entry with the two callbacks below.
        /// </summary>
        private void SetupVehicleDeclarationsFields(View rootView)
        {
            _declarationsSectionTitle = rootView.FindViewById<TextView>(Resource.Id.declarations_section_title);
            _noDeclarationsTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_declarations_no_declarations_text);
            _declarationsRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.declarations_recycler_view);
            _recyclerViewAdapter = _viewModel.DeclarationsEntries.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            // The span count of 2 places declarations two per row: for example, 5 entries fill
            // rows of 2, 2 and 1.
            _declarationsRecyclerView.SetLayoutManager(new GridLayoutManager(Context, 2));
            _declarationsRecyclerView.SetAdapter(_recyclerViewAdapter);
        }

        /// <summary>
        /// Every holder comes from CreateCellViewHolder, so the as-cast to DeclarationViewHolder
        /// always matches.
        /// </summary>
        void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, VehicleDetailsElementViewModel viewModel, int position)
        {
            (viewHolder as DeclarationViewHolder).Bind(viewModel);
        }

        /// <summary>
        /// Inflates a declaration cell with the recycler view as its layout parent but not attached
        /// to it; the RecyclerView attaches the cell itself.
        /// </summary>
        RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int viewType)
        {
            return new DeclarationViewHolder(LayoutInflater.Inflate(Resource.Layout.vehicle_details_declarations_cell, _declarationsRecyclerView, false));
        }

        private void SetupVehicleDeclarationsBindings()
        {
            _declarationsSectionTitle.Text = _viewModel.DeclarationsSectionTitle;
            _noDeclarationsTextView.Text = _viewModel.NoDeclarationsDetails;
        }

        /// <summary>
        /// Shows either the no-declarations text or the grid, never both.
        /// </summary>
        private void UpdateDeclarationsSectionWithInventoryDetails()
        {
            if (_viewModel.ShouldDisplayNoDeclarationsText)
            {
                _noDeclarationsTextView.Visibility = ViewStates.Visible;
                _declarationsRecyclerView.Visibility = ViewStates.Gone;
            }
            else
            {
                _noDeclarationsTextView.Visibility = ViewStates.Gone;
                _declarationsRecyclerView.Visibility = ViewStates.Visible;
            }
        }

        #endregion
        #region Vehicle Description Section

        private TextView _vehicleDescriptionTextView;
        private TextView _saleTypeNameTextView;
        private TrackUntrackButton _trackUntrackButton;

        /// <summary>
        /// Finds the description views and gives the track button the untrack title through
        /// SetMininumLengthText.
        /// </summary>
        private void SetupVehicleDescriptionFields(View rootView)
        {
            _vehicleDescriptionTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_description_text);
            _saleTypeNameTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_sale_type_text);
            _trackUntrackButton = rootView.FindViewById<TrackUntrackButton>(Resource.Id.track_untrack_button);
            _trackUntrackButton.SetMininumLengthText(AppResources.VehicleDetailsUntrackButtonTitle);
        }

        /// <summary>
        /// Description and sale type text come from the latest inventory details.
        /// </summary>
        void UpdateDescriptionSectionWithInventoryDetails()
        {
            _vehicleDescriptionTextView.Text = _viewModel.Description;
            _saleTypeNameTextView.Text = _viewModel.SaleTypeName;
        }

        /// <summary>
        /// Hides the track button on a post-sale page, binds its look to the tracking state and
        /// hooks up its command.
        /// </summary>
        void SetupVehicleDescriptionBindings()
        {
            _trackUntrackButton.Visibility = _viewModel.IsVdpPostSale ? ViewStates.Gone : ViewStates.Visible;

            _bindings.Add(this.SetBinding(() => _viewModel.VehicleTrackingState).WhenSourceChanges(UpdateTrackUntrackButton));
            _eventToCommandInfo.Add(_trackUntrackButton.SetDetachableClickCommand(_viewModel.TrackUntrackCommand));
        }

        /// <summary>
        /// Updates the icon and accessibility description for the current tracking state. Each run
        /// also appends another title binding to _bindings; all of them are detached together in
        /// OnDestroyView.
        /// </summary>
        void UpdateTrackUntrackButton()
        {
            _trackUntrackButton.SetImageResource(_viewModel.VehicleTrackingState.GetDetailsImageResourceId());
            _trackUntrackButton.ContentDescription = _viewModel.VehicleTrackingState.GetDetailsContentDescription();
            _bindings.Add(this.SetBinding(() => _viewModel.TrackUntrackButtonTitle, () => _trackUntrackButton.Title));
        }
        #endregion
        #region Equipment

        /// <summary>
        /// Equipment and advisory items share one item layout, built by CreateEquipmentItem.
        /// </summary>
        TextView _equipmentSectionTitle;
        TextView _noEquipmentTextView;
        LinearLayout _equipmentSectionItems;

        ViewGroup _advisoryItemsView;
        TextView _advisoryItemsSectionTitle;
        TextView _noAdvisoryItemsTextView;
        LinearLayout _advisoryItemsSectionItems;

        /// <summary>
        /// Finds the equipment and advisory views; the advisory block has its own outer container
        /// so it can be hidden as a whole.
        /// </summary>
        void SetupVehicleEquipmentFields(View rootView)
        {
            _equipmentSectionTitle = rootView.FindViewById<TextView>(Resource.Id.equipment_section_title);
            _noEquipmentTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_equipment_no_equipment_text);
            _equipmentSectionItems = rootView.FindViewById<LinearLayout>(Resource.Id.equipment_section_items);
            _advisoryItemsView = rootView.FindViewById<ViewGroup>(Resource.Id.advisory_items_section);
            _advisoryItemsSectionTitle = rootView.FindViewById<TextView>(Resource.Id.advisory_section_title);
            _noAdvisoryItemsTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_advisory_no_advisory_text);
            _advisoryItemsSectionItems = rootView.FindViewById<LinearLayout>(Resource.Id.advisory_section_items);
        }

        /// <summary>
        /// Static titles and empty-state texts for both lists, set once.
        /// </summary>
        void SetupVehicleEquipmentBindings()
        {
            _equipmentSectionTitle.Text = _viewModel.EquipmentSectionTitle;
            _noEquipmentTextView.Text = _viewModel.NoEquipmentDetails;

            _advisoryItemsSectionTitle.Text = _viewModel.AdvisoryItemsTitle;
            _noAdvisoryItemsTextView.Text = _viewModel.NoAdvisoryItemsDetails;
        }

        /// <summary>
        /// Equipment first, then advisory items; the two do not depend on each other.
        /// </summary>
        void UpdateEquipmentSectionWithInventoryDetails()
        {
            UpdateEquipmentSection();
            UpdateAdvisoryItemsSection();
        }

        /// <summary>
        /// Shows the empty text, or the list with one bulleted row per equipment entry.
        /// </summary>
        void UpdateEquipmentSection()
        {
            if (_viewModel.ShouldDisplayNoEquipmentText)
            {
                _noEquipmentTextView.Visibility = ViewStates.Visible;
                _equipmentSectionItems.Visibility = ViewStates.Gone;
            }
            else
            {
                _noEquipmentTextView.Visibility = ViewStates.Gone;
                _equipmentSectionItems.Visibility = ViewStates.Visible;

                // The loop reads children 0 to itemsCount - 1, so the container must hold at least
                // that many rows after the add and remove helpers run.
                var itemsCount = _viewModel.EquipmentItemsEntries.Count;

                _equipmentSectionItems.AddViewsIfNeeded(itemsCount, CreateEquipmentItem);
                _equipmentSectionItems.RemoveViewsIfNeeded(itemsCount);

                // Each entry's title goes into the row at the same index; rows are reused, only
                // their title text changes.
                for (var i = 0; i < itemsCount; i++)
                {
                    var equipmentView = _equipmentSectionItems.GetChildAt(i);
                    var titleView = equipmentView.FindViewById<TextView>(Resource.Id.equipment_item_title);
                    titleView.Text = _viewModel.EquipmentItemsEntries[i].EntryTitle;
                }
            }
        }

        /// <summary>
        /// Three outcomes: the whole advisory block is hidden, the empty text is shown, or the rows
        /// are filled.
        /// </summary>
        void UpdateAdvisoryItemsSection()
        {
            if (!_viewModel.ShouldDisplayAdvisoryItems)
            {
                _advisoryItemsView.Visibility = ViewStates.Gone;
            }
            else
            {
                _advisoryItemsView.Visibility = ViewStates.Visible;

                if (_viewModel.ShouldDisplayNoAdvisoryItemsText)
                {
                    _noAdvisoryItemsTextView.Visibility = ViewStates.Visible;
                    _advisoryItemsSectionItems.Visibility = ViewStates.Gone;
                }
                else
                {
                    _noAdvisoryItemsTextView.Visibility = ViewStates.Gone;
                    _advisoryItemsSectionItems.Visibility = ViewStates.Visible;

                    var itemsCount = _viewModel.AdvisoryItemsEntries.Count;

                    // Rows come from the same equipment-item factory, so advisory rows look the
                    // same as equipment rows.
                    _advisoryItemsSectionItems.AddViewsIfNeeded(itemsCount, CreateEquipmentItem);
                    _advisoryItemsSectionItems.RemoveViewsIfNeeded(itemsCount);

                    for (var i = 0; i < itemsCount; i++)
                    {
                        var advisoryItemsView = _advisoryItemsSectionItems.GetChildAt(i);
                        var titleView = advisoryItemsView.FindViewById<TextView>(Resource.Id.equipment_item_title);
                        titleView.Text = _viewModel.AdvisoryItemsEntries[i].EntryTitle;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one bulleted row. It is inflated with the equipment container as layout parent
        /// but not attached, and the caller's helper is expected to attach it.
        /// </summary>
        View CreateEquipmentItem()
        {
            var itemView = LayoutInflater.Inflate(Resource.Layout.vehicle_details_equipment_item, _equipmentSectionItems, false);
            var bulletView = itemView.FindViewById<TextView>(Resource.Id.equipment_item_bullet);
            bulletView.Text = "•";

            return itemView;
        }
        #endregion
        #region Vehicle Images

        private IllegalArgumentSwallowViewPager _imagesViewPager;
        private RelativeLayout _bottomLayout;
        private TextView _registrationNumberTextView;
        private TextView _lotNumberTextView;
        private TextView _pageIndexTextView;
        private VideoPlayerView _videoPlayer;
        private ViewGroup _aiImagesReportBanner;
        private TextView _aiImagesReportMessageTextView;
        private TextView _aiImagesReportButton;
        /// <summary>
        /// View-pager adapter whose data source is the view model's image list.
        /// </summary>
        private ObservingViewPagerAdapter<VehicleDetailsImageViewModel> _imagesAdapter;

        /// <summary>
        /// Finds the image-area views and connects the pager to its adapter and page-change
        /// handler.
        /// </summary>
        void SetupVehicleImagesFields(View view)
        {
            _imagesViewPager = view.FindViewById<IllegalArgumentSwallowViewPager>(Resource.Id.vehicle_details_viewpager);
            _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_reg_num_text);
            _lotNumberTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_lot_num_text);
            _bottomLayout = view.FindViewById<RelativeLayout>(Resource.Id.vehicle_details_bottom_layout);
            _pageIndexTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_index_text);
            _videoPlayer = view.FindViewById<VideoPlayerView>(Resource.Id.video_player);
            _aiImagesReportBanner = view.FindViewById<ViewGroup>(Resource.Id.ai_images_report_banner);
            _aiImagesReportMessageTextView = view.FindViewById<TextView>(Resource.Id.ai_images_report_message_text_view);
            _aiImagesReportButton = view.FindViewById<TextView>(Resource.Id.ai_images_report_button);

            // ShouldRecreateViewsOnDataSetChanged is set so a changed image list rebuilds the
            // pages.
            _imagesAdapter = new ObservingViewPagerAdapter<VehicleDetailsImageViewModel>()
            {
                OnCreateViewHolderDelegate = OnCreateViewHolder,
                ShouldRecreateViewsOnDataSetChanged = true,
            };

            _imagesViewPager.Adapter = _imagesAdapter;
            // Page swipes flow into the view model through OnPageSelected.
            _imagesViewPager.PageSelected += OnPageSelected;
        }

        /// <summary>
        /// Hides the video player, binds the index label and the current-image index, sets the AI
        /// report texts, then connects the image data.
        /// </summary>
        void SetupVehicleImagesBindings()
        {
            _videoPlayer.Visibility = ViewStates.Gone;
            _bindings.Add(this.SetBinding(() => _viewModel.ImageIndexLabel, () => _pageIndexTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentlyVisibleImage).WhenSourceChanges(UpdateCurrentlyVisibleImageFromViewModel));
            _aiImagesReportMessageTextView.Text = _viewModel.AiImagesReportMessage;
            _aiImagesReportButton.Text = _viewModel.AiImagesReportButtonText;

            // The data source is set before SetCurrentItem, so the restored index points at an
            // existing page.
            _imagesAdapter.DataSource = _viewModel.ImageViewModels;
            _imagesViewPager.SetCurrentItem(_viewModel.CurrentlyVisibleImage, false);
            _eventToCommandInfo.Add(_aiImagesReportButton.SetDetachableClickCommand(_viewModel.AiImagesReportCommand));
        }

        /// <summary>
        /// Updates the registration number and the visibility of the index label and AI banner,
        /// starts image prefetching and refreshes the lot number.
        /// </summary>
        void UpdateImagesSectionWithInventoryDetails()
        {
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            _pageIndexTextView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayImageIndexLabel);
            _aiImagesReportBanner.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasAiImagesReportLink);

            PrefetchImages();
            UpdateLotNumber();
        }

        /// <summary>
        /// A real lot number is shown at 28 sp; the fallback value is shown at 16 sp.
        /// </summary>
        void UpdateLotNumber()
        {
            if (_viewModel.HasLotNumber)
                _lotNumberTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 28);
            else
                _lotNumberTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);

            _lotNumberTextView.Text = _viewModel.DisplayedLotNumberValue;
        }

        /// <summary>
        /// Taps on any page open the image at the view model's current index. If that index is
        /// outside ImageViewModels, the lookup throws.
        /// </summary>
        void OnImageClick(object sender, EventArgs e)
        {
            _viewModel.ImageTappedCommand.Execute(_viewModel.ImageViewModels[_viewModel.CurrentlyVisibleImage]);
        }

        /// <summary>
        /// Warms Picasso's cache with each prefetch URL so gallery images load faster.
        /// </summary>
        void PrefetchImages()
        {
            foreach (var url in _viewModel.PrefetchImageUrls) {
                // Only well-formed absolute URIs are fetched; relative or malformed entries are
                // skipped silently.
                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    continue;
                // Requests are tagged with this fragment so CancelPrefetch can cancel all of them
                // at once.
                Picasso.Get().Load(url).Tag(this).Fetch();
            }
            
        }

        /// <summary>
        /// Pager to view model: the selected page becomes CurrentlyVisibleImage.
        /// </summary>
        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            _viewModel.CurrentlyVisibleImage = e.Position;
        }

        /// <summary>
        /// Creates one page holder and connects its click handler.
        /// </summary>
        PagerAdapterViewHolder<VehicleDetailsImageViewModel> OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_image_cell, parent, false);
            var vh = new VehicleDetailsImageCellViewHolder(view);
            // Removing before adding keeps exactly one click subscription on the view, even if
            // this runs for a view that already has one.
            view.Click -= OnImageClick;
            view.Click += OnImageClick;

            return vh;
        }

        /// <summary>
        /// View model to pager, the reverse of OnPageSelected.
        /// </summary>
        void UpdateCurrentlyVisibleImageFromViewModel()
        {
            // Moving only when the index differs stops the loop in which SetCurrentItem raises
            // PageSelected, which sets the same index on the view model again.
            if (_imagesViewPager.CurrentItem != _viewModel.CurrentlyVisibleImage)
                _imagesViewPager.SetCurrentItem(_viewModel.CurrentlyVisibleImage, false);
        }

        /// <summary>
        /// Cancels every Picasso request tagged with this fragment, including pending prefetches.
        /// </summary>
        void CancelPrefetch(object sender, EventArgs e)
        {
            Picasso.Get().CancelTag(this);
        }
        #endregion
        #region Vehicle Notes

        private TextView _vehicleNoteTextView;
        private TextView _addEditTextView;
        private View _separatorView;
        private TextView _notesTextView;
        private View _notesOverlay;


        /// <summary>
        /// Finds the note title, add or edit link, separator, note text and overlay.
        /// </summary>
        void SetupVehicleNoteFields(View rootView)
        {
            _vehicleNoteTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_note_title);
            _addEditTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_add_edit_note);
            _separatorView = rootView.FindViewById<View>(Resource.Id.vehicle_details_notes_vision_separator);
            _notesTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_notes_text);
            _notesOverlay = rootView.FindViewById<View>(Resource.Id.vehicle_details_notes_overlay);
        }

        /// <summary>
        /// Re-renders the note block when HasNote changes and hooks the add or edit link to
        /// NotesCommand.
        /// </summary>
        void SetupVehicleNoteBindings()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.HasNote).WhenSourceChanges(UpdateNote));
            _eventToCommandInfo.Add(_addEditTextView.SetDetachableClickCommand(_viewModel.NotesCommand));
        }

        /// <summary>
        /// Shows the note text and separator only when a note exists, hides the edit link on a
        /// post-sale page, and refreshes all note texts.
        /// </summary>
        void UpdateNote()
        {
            _notesTextView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasNote);
            _separatorView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasNote);
            // The edit link depends only on IsVdpPostSale, not on HasNote.
            _addEditTextView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.IsVdpPostSale);

            _vehicleNoteTextView.Text = _viewModel.NoteLabel;
            _addEditTextView.Text = _viewModel.AddEditButtonTitle;
            _notesTextView.Text = _viewModel.Note;
            // The overlay is visible only on a post-sale page without a note. For example,
            // post-sale with a note gives Gone, and not post-sale gives Gone whatever HasNote is.
            _notesOverlay.Visibility = _viewModel.IsVdpPostSale ?
                _viewModel.HasNote ? ViewStates.Gone : ViewStates.Visible : ViewStates.Gone;
        }
        #endregion
        #region Ownership

        private TextView _ownershipSectionTitle;
        private LinearLayout _ownershipLayout;

        /// <summary>
        /// Runs during SetBindings, so _ownershipSectionTitle must already be set by
        /// SetupVehicleOwnershipFields.
        /// </summary>
        void SetupOwnershipBindings()
        {
            _ownershipSectionTitle.Text = _viewModel.OwnershipSectionTitle;
        }

        void SetupVehicleOwnershipFields(View rootView)
        {
            _ownershipSectionTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_ownership_section_title_label);
            _ownershipLayout = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_ownership_section_items);
        }

        /// <summary>
        /// Lays out ownership entries two per row; even indexes go to the start cell and odd
        /// indexes to the end cell.
        /// </summary>
        void UpdateOwnershipSectionWithInventoryDetails()
        {
            // The loop expects an even entry count. With 6 entries there are 6 / 2 = 3 rows, and
            // indexes 0 to 5 map to rows 0, 0, 1, 1, 2, 2.
            var twoColumnCount = _viewModel.OwnershipEntries.Count / 2;

            _ownershipLayout.RemoveViewsIfNeeded(twoColumnCount);
            _ownershipLayout.AddViewsIfNeeded(twoColumnCount, CreateTwoColumnView);

            for (var i = 0; i < _viewModel.OwnershipEntries.Count; i++)
            {
                // The as-cast assumes every row was made by CreateTwoColumnView.
                var twoColumnView = _ownershipLayout.GetChildAt(i / 2) as TwoColumnView<VehicleDetailsElementWithIcon>;
                var elementWithIcon = i % 2 == 0 ? twoColumnView.StartView : twoColumnView.EndView;
                elementWithIcon.Bind(_viewModel.OwnershipEntries[i]);
            }
        }
        #endregion
        #region ProxyBid Section 

        /// <summary>
        /// Root of the proxy-bid section; its visibility is bound in SetBindings, and
        /// ScrollToBiddingSectionAndOpenEditBidControl scrolls to its Top.
        /// </summary>
        private ViewGroup _proxyBidSectionRoot;
        private LinearLayout _proxyLoadingView;
        private TextView _loadingTitle;
        private TextView _loadingMessage;
        private LinearLayout _proxyErrorView;
        private TextView _proxyErrorMessage;
        private TextView _proxyErrorButton;
        private ViewGroup _proxyContentView;
        private TextView _proxyBidTitle;
        private TextView _proxyBidIncrement;
        private TextView _proxyBidStatus;
        private BidInputView _bidInputView;
        private Button _proxyBidButton;
        private ImageButton _deleteProxyBidButton;
        private TextView _proxyBidErrorText;

        /// <summary>
        /// Finds every proxy-bid view, including the bid input that
        /// ScrollToBiddingSectionAndOpenEditBidControl later looks up by the same id.
        /// </summary>
        void SetupVehicleProxyBidFields(View rootView)
        {
            _proxyBidSectionRoot = rootView.FindViewById<ViewGroup>(Resource.Id.vehicle_details_proxy_bid);
            _proxyLoadingView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_proxy_bid_loading);
            _loadingTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_title);
            _loadingMessage = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_message);
            _proxyErrorView = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_proxy_bid_error);
            _proxyErrorMessage = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_error_message);
            _proxyErrorButton = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_error_button);
            _proxyContentView = rootView.FindViewById<ViewGroup>(Resource.Id.proxy_bid_content);
            _proxyBidTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_title_label);
            _proxyBidIncrement = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_increment);
            _proxyBidStatus = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_status);
            _proxyBidButton = rootView.FindViewById<Button>(Resource.Id.vehicle_details_proxy_bid_button);
            _deleteProxyBidButton = rootView.FindViewById<ImageButton>(Resource.Id.vehicle_details_proxy_bid_delete_button);
            _bidInputView = rootView.FindViewById<BidInputView>(Resource.Id.vehicle_details_proxy_bid_input);
            _proxyBidErrorText = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_proxy_bid_error_text);
        }

        /// <summary>
        /// Copies fixed labels, binds the changing texts and flags, hooks the three commands and
        /// binds the bid input view.
        /// </summary>
        void SetupVehicleProxyBidBindings()
        {
            _loadingTitle.Text = _viewModel.LoadingTitle;
            _loadingMessage.Text = _viewModel.LoadingMessage;
            _proxyErrorButton.Text = _viewModel.ErrorStateActionButtonTitle;
            _proxyBidTitle.Text = _viewModel.ProxyBidTitle;

            _bindings.Add(this.SetBinding(() => _viewModel.ProxyBidButtonTitle, () => _proxyBidButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.IncrementLabel, () => _proxyBidIncrement.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ProxyBiddingBidWarningText, () => _proxyBidErrorText.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ProxyBidStatus, () => _proxyBidStatus.Text));
            // Loading, content and error panels follow the proxy-bidding state together in
            // CurrentStateChanged.
            _bindings.Add(this.SetBinding(() => _viewModel.ProxyBiddingViewState.CurrentState).WhenSourceChanges(CurrentStateChanged));
            // The status text has two bindings: one sets the text and this one re-styles it after
            // each change.
            _bindings.Add(this.SetBinding(() => _viewModel.ProxyBidStatus).WhenSourceChanges(HandleViewProxyBidVisibilityChanged));
            // Unlike the other toggles, the delete button uses the Invisible converter, so its
            // hidden state is Invisible rather than Gone.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayDeleteProxyBidButton, () => _deleteProxyBidButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayRetryMessageOnErrorState, () => _proxyErrorButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBidWarningMessage, () => _proxyBidErrorText.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.ErrorStateMessage, () => _proxyErrorMessage.Text));

            _eventToCommandInfo.Add(_proxyBidButton.SetDetachableCommand(_viewModel.ProxyBidCommand));
            _eventToCommandInfo.Add(_proxyErrorButton.SetDetachableClickCommand(_viewModel.ErrorStateRetryCommand));
            _eventToCommandInfo.Add(_deleteProxyBidButton.SetDetachableClickCommand(_viewModel.DeleteProxyBidCommand));

            // The proxy bid input has its own child view model; OnDestroyView disposes this view.
            _bidInputView.Bind(_viewModel.ProxyBiddingBidInputViewModel);
        }

        /// <summary>
        /// Each panel shows only while its own state flag is set, so at most the panel for the
        /// current state is visible.
        /// </summary>
        void CurrentStateChanged()
        {
            _proxyLoadingView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ProxyBiddingViewState.Loading);
            _proxyContentView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ProxyBiddingViewState.HasContent);
            _proxyErrorView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ProxyBiddingViewState.Error);
        }

        /// <summary>
        /// Re-styles the status text only while no proxy bid has been placed.
        /// </summary>
        void HandleViewProxyBidVisibilityChanged()
        {
            // Passes the literal "none" and the status text to TypefaceSubstring.
            if (!_viewModel.HasPlacedProxyBid)
                _proxyBidStatus.TypefaceSubstring("none", _viewModel.ProxyBidStatus);
        }

        #endregion

        #region Reports Sections

        TextView _mileageTitleTextView;

        ViewGroup _evBatteryLayout;
        TextView _evBatteryLabel;
        ImageView _evBatteryImageView;

        TextView _gradeTitleTextView;
        TextView _gradeButtonTextView;
        ImageView _vehicleGradeImageView;
        TextView _capCleanTitleTextView;
        TextView _capCleanButtonTextView;

        ViewGroup _hpiSection;
        TextView _hpiRatingTextView;
        TextView _hpiTitleTextView;
        TextView _hpiButtonTitleTextView;

        /// <summary>
        /// The mechanical report shows either a single icon or a breakdown layout, depending on
        /// ShouldDisplayMechanicalReportBreakdown.
        /// </summary>
        ViewGroup _mechanicalReportSection, _mechanicalReportBreakdownLayout;
        ImageView _mechanicalReportIconImageView;
        TextView _mechanicalReportTitleTextView,
            _mechanicalReportClaimsAcceptanceTextView,
            _mechanicalReportButton;

        /// <summary>
        /// One summary line per report area, filled from fixed positions in ReportItems.
        /// </summary>
        AssuredReportSummaryView _engineView,
            _transmissionView,
            _othersView,
            _tyresView,
            _fluidsView,
            _lightsView;

        /// <summary>
        /// Finds all report-section views: mileage, EV battery, grade, guide pricing, spec check
        /// and the mechanical report with its six summary lines.
        /// </summary>
        void SetupVehicleReportsFields(View rootView)
        {
            _mileageTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_mileage_title_textview);

            _evBatteryLayout = rootView.FindViewById<ViewGroup>(Resource.Id.ev_battery_layout);
            _evBatteryLabel = rootView.FindViewById<TextView>(Resource.Id.ev_battery_label);
            _evBatteryImageView = rootView.FindViewById<ImageView>(Resource.Id.ev_battery_grade);

            _gradeTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_grade_title_textview);
            _gradeButtonTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_condition_report_button_textview);
            _vehicleGradeImageView = rootView.FindViewById<ImageView>(Resource.Id.vehicle_details_grade);
            _capCleanTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_capclean_title_textview);
            _capCleanButtonTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_guide_pricing_button_textview);
            _capCleanTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_capclean_title_textview); ;
            _capCleanButtonTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_guide_pricing_button_textview);
            _hpiSection = rootView.FindViewById<ViewGroup>(Resource.Id.hpi_status_section);
            _hpiRatingTextView = rootView.FindViewById<TextView>(Resource.Id.hpi_rating_label_textview);
            _hpiTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_hpi_spec_check_title_textview);
            _hpiButtonTitleTextView = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_hpi_spec_check_button_textview);
            _mechanicalReportSection = rootView.FindViewById<ViewGroup>(
                Resource.Id.vehicle_details_mechanical_report_section);
            _mechanicalReportIconImageView = rootView.FindViewById<ImageView>(
                Resource.Id.vehicle_details_mechanical_report_icon);
            _mechanicalReportBreakdownLayout = rootView.FindViewById<ViewGroup>(
                Resource.Id.vehicle_details_mechanical_report_breakdown);
            _mechanicalReportTitleTextView =
                rootView.FindViewById<TextView>(Resource.Id.vehicle_details_mechanical_report_title_textview);
            _mechanicalReportClaimsAcceptanceTextView =
                rootView.FindViewById<TextView>(Resource.Id.vehicle_details_mechanical_report_claims_acceptance);
            _mechanicalReportButton =
                rootView.FindViewById<TextView>(Resource.Id.vehicle_details_mechanical_report_button);
            _engineView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_engine);
            _transmissionView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_transmission);
            _lightsView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_lights);
            _tyresView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_tyres);
            _othersView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_others);
            _fluidsView = rootView.FindViewById<AssuredReportSummaryView>(Resource.Id.assured_report_line_fluids);


        }

        /// <summary>
        /// Hooks each report button to its command; the whole EV battery layout is the click target
        /// for EV details.
        /// </summary>
        void SetupVehicleReportsBindings()
        {
            _eventToCommandInfo.Add(_capCleanButtonTextView.SetDetachableClickCommand(_viewModel.GuidePricingCommand));
            _eventToCommandInfo.Add(_hpiButtonTitleTextView.SetDetachableClickCommand(_viewModel.HpiSpecCheckCommand));
            _eventToCommandInfo.Add(_gradeButtonTextView.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
            _eventToCommandInfo.Add(_mechanicalReportButton.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
            _eventToCommandInfo.Add(_evBatteryLayout.SetDetachableClickCommand(_viewModel.ViewEVDetailsCommand));
        }

        /// <summary>
        /// Refreshes every report row from the inventory details: texts, visibility and icons.
        /// </summary>
        void UpdateReportsSectionWithInventoryDetails()
        {
            _mileageTitleTextView.Text = _viewModel.MileageCellTitle;
            // The warranty placeholder inside the mileage title is recolored after the text is
            // set, so the substring can be found in the text.
            _mileageTitleTextView.ColorSubstring(_viewModel.WarrantyPlaceHolder, Resource.Color.blue_grey_dark);

            _evBatteryLayout.Visibility = _viewModel.ShouldDisplayEVBatteryGrade ? ViewStates.Visible : ViewStates.Gone;
            _evBatteryLabel.Text = _viewModel.EVBatteryButtonTitle;
            // The EV battery icon is set even when the layout is hidden.
            _evBatteryImageView.SetImageResource(_viewModel.EVBatteryGrade.GetBatteryGradeIconResId());

            _gradeTitleTextView.Text = _viewModel.GradeCellTitle;
            _gradeButtonTextView.Text = _viewModel.ConditionReportButtonTitle;
            _gradeButtonTextView.Visibility = _viewModel.ShouldDisplayConditionReport ? ViewStates.Visible : ViewStates.Gone;
            // The grade background is set only when the grade view is visible; a null Grade falls
            // back to the help icon.
            if (_viewModel.IsGradeViewVisible)
            {
                _vehicleGradeImageView.SetBackgroundResource(
                    _viewModel.Grade?.GetDrawableVectorId() ?? Resource.Drawable.ic_help_vector);
            }
            _capCleanTitleTextView.Text = _viewModel.CapCleanCellTitle;
            _capCleanButtonTextView.Text = _viewModel.GuidePricingButtonTitle;
            _capCleanButtonTextView.Visibility = _viewModel.ShouldDisplayGuidePricing ? ViewStates.Visible : ViewStates.Gone;
            _hpiSection.Visibility = _viewModel.ShouldDisplayHpiSection ? ViewStates.Visible : ViewStates.Gone;
            _hpiRatingTextView.Text = _viewModel.HpiRating;
            _hpiTitleTextView.Text = _viewModel.HpiSpecCheckTitle;
            _hpiButtonTitleTextView.Text = _viewModel.HpiSpecCheckButtonTitle;


            // A report that exists gets the normal car icon; a missing one gets the failed icon.
            var iconRes = _viewModel.HasMechanicalReport
                ? Resource.Drawable.car_mechanical_report
                : Resource.Drawable.car_mechanical_report_failed;
            _mechanicalReportIconImageView.SetImageResource(iconRes);
            // Icon and breakdown are mutually exclusive: the icon is visible only when the
            // breakdown is not.
            _mechanicalReportIconImageView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.ShouldDisplayMechanicalReportBreakdown);
            _mechanicalReportBreakdownLayout.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayMechanicalReportBreakdown);
            _mechanicalReportButton.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.HasMechanicalReport);
            _mechanicalReportClaimsAcceptanceTextView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayClaimsAcceptanceText);
            _mechanicalReportTitleTextView.Text = _viewModel.MechanicalReportSectionTitle;
            _mechanicalReportClaimsAcceptanceTextView.Text = _viewModel.ClaimsAcceptanceText;
            _mechanicalReportButton.Text = _viewModel.MechanicalReportButtonTitle;

            // The breakdown reads ReportItems by position, so it needs at least six items in the
            // fixed order engine, transmission, fluids, lights, others, tyres.
            if (_viewModel.ShouldDisplayMechanicalReportBreakdown)
            {
                _engineView.Bind(_viewModel.ReportItems[0]);
                _transmissionView.Bind(_viewModel.ReportItems[1]);
                _fluidsView.Bind(_viewModel.ReportItems[2]);
                _lightsView.Bind(_viewModel.ReportItems[3]);
                _othersView.Bind(_viewModel.ReportItems[4]);
                _tyresView.Bind(_viewModel.ReportItems[5]);
            }
        }

        #endregion
        #region SaleInfo Section 

        /// <summary>
        /// Sale information block, hidden on post-sale pages.
        /// </summary>
        ViewGroup _saleInformationRoot;
        TextView _saleInformationTitle,
            _saleLocationTitle,
            _saleLocationName,
            _vehicleLocationTitle,
            _vehicleLocationName;

        /// <summary>
        /// Finds the sale information root, title and the two title and detail cells.
        /// </summary>
        void SetupVehicleSaleInfoFields(View rootView)
        {
            _saleInformationRoot = rootView.FindViewById<ViewGroup>(Resource.Id.vehicle_details_saleinfo_section);
            _saleInformationTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_saleinfo_section_title);
            _saleLocationTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_saleinfo_section_cell_1_title);
            _saleLocationName = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_saleinfo_section_cell_1_title_details);
            _vehicleLocationTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_saleinfo_section_cell_2_title);
            _vehicleLocationName = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_saleinfo_section_cell_2_title_details);
        }

        /// <summary>
        /// Titles are fixed once here; the location names come later from the inventory details.
        /// </summary>
        void SetupVehicleSaleInfoBindings()
        {
            _saleInformationRoot.Visibility = _viewModel.IsVdpPostSale ? ViewStates.Gone : ViewStates.Visible;
            _saleInformationTitle.Text = _viewModel.SaleInformationTitle;
            _saleLocationTitle.Text = _viewModel.SaleSectionTitle;
            _vehicleLocationTitle.Text = _viewModel.VehicleLocationTitle;
        }

        /// <summary>
        /// Fills the sale and vehicle locations from the latest inventory details.
        /// </summary>
        void UpdateSaleInfoWithInventoryDetails()
        {
            _saleLocationName.Text = _viewModel.SaleSection;
            _vehicleLocationName.Text = _viewModel.VehicleLocation;
        }

        #endregion

        #region Service History 

        /// <summary>
        /// Service history uses two containers: paired entries in two-column rows and single
        /// entries one per row.
        /// </summary>
        LinearLayout _serviceHistorySingleColumnSectionItems;
        LinearLayout _serviceHistoryTwoColumnSectionItems;

        /// <summary>
        /// Runs during SetBindings, after SetupVehicleServiceHistoryFields has found the title
        /// view.
        /// </summary>
        void SetupServiceHistoryBindings()
        {
            _serviceHistorySectionTitle.Text = _viewModel.ServiceHistorySectionTitle;
        }

        /// <summary>
        /// Finds the service history title and both item containers.
        /// </summary>
        void SetupVehicleServiceHistoryFields(View rootView)
        {
            _serviceHistorySectionTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_service_history_section_title_label);
            _serviceHistoryTwoColumnSectionItems = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_service_history_two_columns_section_items);
            _serviceHistorySingleColumnSectionItems = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_service_history_single_column_section_items);
        }

        /// <summary>
        /// Sizes both containers, then binds paired entries into two-column rows and single entries
        /// into one row each.
        /// </summary>
        void UpdateServiceHistorySectionWithInventoryDetails()
        {
            // As with ownership, paired entries are expected in even numbers: 4 entries give 2
            // rows, mapped as 0, 0, 1, 1.
            var twoColumnCount = _viewModel.ServiceHistoryTwoColumnEntries.Count / 2;
            var oneColumnCount = _viewModel.ServiceHistorySingleColumnEntries.Count;

            _serviceHistoryTwoColumnSectionItems.RemoveViewsIfNeeded(twoColumnCount);
            _serviceHistoryTwoColumnSectionItems.AddViewsIfNeeded(twoColumnCount, CreateTwoColumnView);

            _serviceHistorySingleColumnSectionItems.RemoveViewsIfNeeded(oneColumnCount);
            _serviceHistorySingleColumnSectionItems.AddViewsIfNeeded(oneColumnCount, CreateElementWithIcon);

            // Even indexes fill the start cell and odd indexes the end cell of row i / 2.
            for (var i = 0; i < _viewModel.ServiceHistoryTwoColumnEntries.Count; i++)
            {
                var twoColumnView = _serviceHistoryTwoColumnSectionItems.GetChildAt(i / 2) as TwoColumnView<VehicleDetailsElementWithIcon>;
                var elementWithIcon = i % 2 == 0 ? twoColumnView.StartView : twoColumnView.EndView;
                elementWithIcon.Bind(_viewModel.ServiceHistoryTwoColumnEntries[i]);
            }

            // Single-column rows map one to one by index; the as-cast assumes rows made by
            // CreateElementWithIcon.
            for (var j = 0; j < _viewModel.ServiceHistorySingleColumnEntries.Count; j++)
            {
                var itemView = _serviceHistorySingleColumnSectionItems.GetChildAt(j) as VehicleDetailsElementWithIcon;
                itemView.Bind(_viewModel.ServiceHistorySingleColumnEntries[j]);
            }
        }

        /// <summary>
        /// A row whose two cells are each built by CreateElementWithIcon.
        /// </summary>
        View CreateTwoColumnView()
        {
            return new TwoColumnView<VehicleDetailsElementWithIcon>(CreateElementWithIcon, Context);
        }

        /// <summary>
        /// A single icon-and-text element bound later from a view-model entry.
        /// </summary>
        View CreateElementWithIcon()
        {
            return new VehicleDetailsElementWithIcon(Context);
        }

        #endregion


        #region Sold Price

        /// <summary>
        /// Sold price block, shown only on post-sale pages, the opposite of the header, sale
        /// information and track button.
        /// </summary>
        ViewGroup _soldPriceRootView;
        TextView _soldPriceTitle;
        TextView _soldPriceValue;
        TextView _invoiceStatus;
        TextView _serviceHistorySectionTitle;


        /// <summary>
        /// Finds the sold price root, title, value and invoice status views.
        /// </summary>
        void SetupVehicleSoldPriceFields(View rootView)
        {
            _soldPriceRootView = rootView.FindViewById<ViewGroup>(Resource.Id.vehicle_details_sold_price_root);
            _soldPriceTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_sold_price_title);
            _soldPriceValue = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_sold_price_value);
            _invoiceStatus = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_sold_price_invoice_status);
        }

        /// <summary>
        /// Fills the sold price block once; these values are not bound, so later changes in the
        /// view model are not shown.
        /// </summary>
        void SetupVehicleSoldPriceBindings()
        {
            _soldPriceRootView.Visibility = _viewModel.IsVdpPostSale ? ViewStates.Visible : ViewStates.Gone;
            _soldPriceTitle.Text = _viewModel.SoldPriceTitle;
            _soldPriceValue.Text = _viewModel.SoldPriceValue;
            _invoiceStatus.Text = _viewModel.InvoiceTypeText;
            // Background and text color of the invoice status come from the invoice type view
            // model using the fragment's Context.
            _invoiceStatus.Background = _viewModel.InvoiceTypeVM.GetBackground(Context);
            _invoiceStatus.SetTextColor(_viewModel.InvoiceTypeVM.GetTextColor(Context));
        }

        #endregion

        #region Specification Section 

        /// <summary>
        /// Container of two-column specification rows.
        /// </summary>
        LinearLayout _specificationLayout;
        TextView _specificationSectionTitle;

        /// <summary>
        /// Finds the specification title and its row container.
        /// </summary>
        private void SetupVehicleSpecificationFields(View rootView)
        {
            _specificationSectionTitle = rootView.FindViewById<TextView>(Resource.Id.vehicle_details_specification_section_title_label);
            _specificationLayout = rootView.FindViewById<LinearLayout>(Resource.Id.vehicle_details_specification_section_items);
        }

        /// <summary>
        /// Title set once during SetBindings.
        /// </summary>
        private void SetupVehicleSpecificationBindings()
        {
            _specificationSectionTitle.Text = _viewModel.SpecificationSectionTitle;
        }

        /// <summary>
        /// Lays out specification entries two per row, using the same pairing as ownership and
        /// service history.
        /// </summary>
        void UpdateSpecificationSectionWithInventoryDetails()
        {
            // The loop expects an even entry count. For example, 8 entries give 4 rows, with
            // indexes 6 and 7 going to the start and end cells of row 3.
            var twoColumnCount = _viewModel.SpecificationEntries.Count / 2;

            _specificationLayout.RemoveViewsIfNeeded(twoColumnCount);
            _specificationLayout.AddViewsIfNeeded(twoColumnCount, CreateTwoColumnView);

            for (var i = 0; i < _viewModel.SpecificationEntries.Count; i++)
            {
                var twoColumnView = _specificationLayout.GetChildAt(i / 2) as TwoColumnView<VehicleDetailsElementWithIcon>;
                var elementWithIcon = i % 2 == 0 ? twoColumnView.StartView : twoColumnView.EndView;
                elementWithIcon.Bind(_viewModel.SpecificationEntries[i]);
            }
        }

        #endregion
    }
}
