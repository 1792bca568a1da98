/*
 * Shows a live sale from one LiveSaleViewModel that the view model provider keeps across
 * re-creation. OnCreate resolves the view model and gives it its input and this activity as
 * navigation service. It then registers the three result launchers, inflates the layout, builds
 * the two lists and binds the views, and only after that starts a newly created view model. State
 * changes reach the screen through bindings to the view model's state and display flags, while
 * taps and back presses go to its commands. Screens opened for a result report back through
 * launcher callbacks that turn each result into a view model call.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Org.Ixretix.Stickyheaders;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// A live sale over the bidding socket: the lot on the block, the bidding control and the
    /// clerk's messages. The terms, a viewer without a buyer account, the gallery and the reports
    /// open from here.
    /// </summary>
    [Activity(Label = "LiveSaleActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LiveSaleActivity : BaseActivity, LiveSaleViewModel.INavigationService
    {
        /// <summary>
        /// Intent extra holding the JSON-serialized LiveSaleViewInput that NewIntent writes.
        /// </summary>
        private const string InputKey = "LiveSaleViewInput";

        /// <summary>
        /// Click-to-command links kept for detaching in OnDestroy; property bindings go to the base
        /// class's Bindings list instead.
        /// </summary>
        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private LiveSaleViewModel _viewModel;
        /// <summary>
        /// Adapters over the view model's observable collections, disposed in OnDestroy.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<ILiveSaleCellViewModel> _cellsAdapter;
        /// <summary>
        /// Grouped adapter: each group of clerk messages has a header row followed by its message
        /// rows.
        /// </summary>
        private ObservingGroupedRecyclerViewAdapter<LiveSaleMessagesGroupViewModel, ILiveSaleMessageViewModel> _messagesAdapter;

        /// <summary>
        /// Set in OnCreate; each launcher's callback is the matching On...Result method below.
        /// </summary>
        private ActivityResultLauncher _termsAndConditionsResultLauncher;
        private ActivityResultLauncher _nonBuyerAccountResultLauncher;
        private ActivityResultLauncher _imageGalleryResultLauncher;

        private TextView _saleNameTextView;
        private TextView _saleLocationTextView;
        private View _closeButton;
        private RecyclerView _cellsRecyclerView;
        private LiveSaleBiddingControlView _biddingControlView;
        private TextView _proxyBidTextView;
        private View _loadingView;
        private TextView _loadingTextView;
        private View _errorView;
        private TextView _errorTextView;
        private Button _errorRetryButton;
        private View _closedView;
        private TextView _closedTitleTextView;
        private TextView _closedMessageTextView;
        private Button _closedButton;
        private View _snackBarView;
        private TextView _snackBarTextView;
        private Button _snackBarActionButton;
        private View _messagePreviewView;
        private TextView _messagePreviewTextView;
        private Button _messagePreviewButton;
        private View _messagesView;
        private RecyclerView _messagesRecyclerView;
        private Button _messagesCloseButton;

        /// <summary>
        /// Builds the intent for this screen, with the input serialized into its extras.
        /// </summary>
        public static Intent NewIntent(Context context, LiveSaleViewInput input)
        {
            var intent = new Intent(context, typeof(LiveSaleActivity));
            intent.PutAsSerializedJson(InputKey, input);

            return intent;
        }

        /// <summary>
        /// Views are found on first use and then cached; each one needs SetContentView to have run.
        /// </summary>
        public TextView SaleNameTextView => _saleNameTextView ?? (_saleNameTextView = FindViewById<TextView>(Resource.Id.live_sale_name_text_view));
        public TextView SaleLocationTextView => _saleLocationTextView ?? (_saleLocationTextView = FindViewById<TextView>(Resource.Id.live_sale_location_text_view));
        public View CloseButton => _closeButton ?? (_closeButton = FindViewById<View>(Resource.Id.live_sale_close_button));
        public RecyclerView CellsRecyclerView => _cellsRecyclerView ?? (_cellsRecyclerView = FindViewById<RecyclerView>(Resource.Id.live_sale_recycler_view));
        public LiveSaleBiddingControlView BiddingControlView => _biddingControlView ?? (_biddingControlView = FindViewById<LiveSaleBiddingControlView>(Resource.Id.live_sale_bidding_control_view));
        public TextView ProxyBidTextView => _proxyBidTextView ?? (_proxyBidTextView = FindViewById<TextView>(Resource.Id.live_sale_proxy_bid_text_view));
        public View LoadingView => _loadingView ?? (_loadingView = FindViewById<View>(Resource.Id.live_sale_loading_view));
        public TextView LoadingTextView => _loadingTextView ?? (_loadingTextView = FindViewById<TextView>(Resource.Id.live_sale_loading_text_view));
        public View ErrorView => _errorView ?? (_errorView = FindViewById<View>(Resource.Id.live_sale_error_view));
        public TextView ErrorTextView => _errorTextView ?? (_errorTextView = FindViewById<TextView>(Resource.Id.live_sale_error_text_view));
        public Button ErrorRetryButton => _errorRetryButton ?? (_errorRetryButton = FindViewById<Button>(Resource.Id.live_sale_error_retry_button));
        public View ClosedView => _closedView ?? (_closedView = FindViewById<View>(Resource.Id.live_sale_closed_view));
        public TextView ClosedTitleTextView => _closedTitleTextView ?? (_closedTitleTextView = FindViewById<TextView>(Resource.Id.live_sale_closed_title_text_view));
        public TextView ClosedMessageTextView => _closedMessageTextView ?? (_closedMessageTextView = FindViewById<TextView>(Resource.Id.live_sale_closed_message_text_view));
        public Button ClosedButton => _closedButton ?? (_closedButton = FindViewById<Button>(Resource.Id.live_sale_closed_button));
        public View SnackBarView => _snackBarView ?? (_snackBarView = FindViewById<View>(Resource.Id.live_sale_snack_bar_view));
        public TextView SnackBarTextView => _snackBarTextView ?? (_snackBarTextView = FindViewById<TextView>(Resource.Id.live_sale_snack_bar_text_view));
        public Button SnackBarActionButton => _snackBarActionButton ?? (_snackBarActionButton = FindViewById<Button>(Resource.Id.live_sale_snack_bar_action_button));
        public View MessagePreviewView => _messagePreviewView ?? (_messagePreviewView = FindViewById<View>(Resource.Id.live_sale_message_preview_view));
        public TextView MessagePreviewTextView => _messagePreviewTextView ?? (_messagePreviewTextView = FindViewById<TextView>(Resource.Id.live_sale_message_preview_text_view));
        public Button MessagePreviewButton => _messagePreviewButton ?? (_messagePreviewButton = FindViewById<Button>(Resource.Id.live_sale_message_preview_button));
        public View MessagesView => _messagesView ?? (_messagesView = FindViewById<View>(Resource.Id.live_sale_messages_view));
        public RecyclerView MessagesRecyclerView => _messagesRecyclerView ?? (_messagesRecyclerView = FindViewById<RecyclerView>(Resource.Id.live_sale_messages_recycler_view));
        public Button MessagesCloseButton => _messagesCloseButton ?? (_messagesCloseButton = FindViewById<Button>(Resource.Id.live_sale_messages_close_button));

        #region LiveSaleViewModel.INavigationService

        public void Dismiss()
        {
            // Only finishes; the view model hears of the dismissal in OnDestroy through
            // IsFinishing.
            Finish();
        }

        public void NavigateToNonBuyerAccount()
        {
            // The outcome comes back in OnNonBuyerAccountResult.
            _nonBuyerAccountResultLauncher.Launch(NonBuyerAccountActivity.NewIntent(this));
        }

        public void NavigateToEVDetails(EVBatteryGradeDetailsViewModel.Input input)
        {
            // Battery grade details open as a dialog over the sale, with no result coming back.
            EVBatteryGradeDetailsFragment.NewInstance(input).Show(SupportFragmentManager, nameof(EVBatteryGradeDetailsFragment));
        }

        public void NavigateToReport(VehicleDetailsReportViewInput input)
        {
            // The report opens through OpenPdf from its URI; no result comes back to this screen.
            this.OpenPdf(input.ReportUri);
        }

        public void NavigateToImageGallery(VehicleImageGalleryInput input)
        {
            // The gallery returns the index of the last image shown, read in OnImageGalleryResult.
            _imageGalleryResultLauncher.Launch(VehicleImageGalleryActivity.NewIntent(this, input));
        }

        public void NavigateToTermsAndConditions(TermsAndConditionsViewInput input)
        {
            // Acceptance or cancel comes back in OnTermsAndConditionsResult.
            _termsAndConditionsResultLauncher.Launch(TermsAndConditionsActivity.NewIntent(this, input));
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            // True only if the provider ran the factory, meaning no view model was kept for this
            // activity. It gates ViewDidLoad so that a re-created activity does not start the sale
            // again.
            var createdViewModel = false;
            _viewModel = ViewModelProviders.Of(this).Get(() =>
            {
                createdViewModel = true;
                return DependencyLocator.Current.CreateLiveSaleViewModel();
            });
            // A kept view model already holds its input; only a fresh one reads it from the
            // intent.
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<LiveSaleViewInput>(InputKey);
            // The view model outlives this instance, so each new instance attaches itself.
            _viewModel.NavigationService = this;

            // Launchers are registered before the activity starts.
            _termsAndConditionsResultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnTermsAndConditionsResult));
            _nonBuyerAccountResultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnNonBuyerAccountResult));
            _imageGalleryResultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnImageGalleryResult));

            SetContentView(Resource.Layout.activity_live_sale);

            // Both need the views of the layout inflated just above.
            SetupLists();
            SetBindings();

            // Back runs the view model's command instead of finishing the activity directly.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.BackPressedCommand.Execute(null)));

            // Started last, so the first state changes it makes already reach views that are
            // bound.
            if (createdViewModel)
                _viewModel.ViewDidLoad();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (AppRestarted)
                return;

            // Runs on every resume, including the first one and each return from the terms, the
            // gallery or another app.
            _viewModel.ViewWillAppear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
                return;

            // IsFinishing is false when the activity is destroyed only to be re-created, as on
            // rotation; the kept view model then stays live and is told of the dismissal only when
            // the screen really closes.
            if (IsFinishing)
                _viewModel.OnScreenDismissed();

            _commands.DetachAll();
            // The adapters observe the view model's collections, so they are disposed together
            // with the screen.
            _cellsAdapter.SafeDispose();
            _messagesAdapter.SafeDispose();
            // Cleared so the kept view model cannot navigate through this destroyed instance.
            _viewModel.NavigationService = null;
        }

        private void OnTermsAndConditionsResult(Java.Lang.Object result)
        {
            // Every result from the terms screen leads to one of the two view model calls,
            // accepted or cancelled.
            var data = (result as ActivityResult)?.Data;
            if (TermsAndConditionsActivity.IsAcceptedIntent(data))
                _viewModel.OnTermsAndConditionsAccepted();
            else
                _viewModel.OnTermsAndConditionsCancelled();
        }

        private void OnNonBuyerAccountResult(Java.Lang.Object result)
        {
            // Only a cancel is reported; any other outcome needs no action here.
            if (NonBuyerAccountActivity.IsCanceledIntent((result as ActivityResult)?.Data))
                _viewModel.OnNonBuyerAccountAlertCancelled();
        }

        private void OnImageGalleryResult(Java.Lang.Object result)
        {
            var data = (result as ActivityResult)?.Data;
            // Without the extra the view model is not told; the default of 0 is never used because
            // HasExtra is checked first.
            if (data?.HasExtra(VehicleImageGalleryActivity.LastIndexKey) ?? false)
                _viewModel.OnImageGalleryDismissed(data.GetIntExtra(VehicleImageGalleryActivity.LastIndexKey, 0));
        }

        private void SetupLists()
        {
            // Cell view types are the int values of LiveSaleCellType. The mapping below turns each
            // cell into its type, and the create callback casts the number back to pick the
            // holder; holders that are not ILiveSaleCell are left unbound.
            _cellsAdapter = _viewModel.CellViewModels.GetRecyclerViewAdapter(
                (parent, viewType) => ((LiveSaleCellType)viewType).CreateCellViewHolder(parent),
                (viewHolder, cellViewModel, position) => (viewHolder as ILiveSaleCell)?.Bind(cellViewModel));
            _cellsAdapter.ItemViewTypeMapping = cellViewModel => (int)cellViewModel.LiveSaleCellType;
            CellsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            CellsRecyclerView.SetAdapter(_cellsAdapter);

            // Messages is indexed by group and then by item; each group's Key binds its header.
            var messages = _viewModel.LiveSaleMessagesViewModel.Messages;
            _messagesAdapter = messages.GetRecyclerViewAdapter(
                (parent, viewType) => new LiveSaleMessageGroupViewHolder(LayoutInflater.Inflate(Resource.Layout.cell_live_sale_message_group, parent, false)),
                (viewHolder, section, viewType) => ((LiveSaleMessageGroupViewHolder)viewHolder).Bind(messages[section].Key),
                (parent, viewType) => ((LiveSaleMessageType)viewType).CreateMessageViewHolder(parent),
                (viewHolder, section, item, viewType) => (viewHolder as ILiveSaleMessageCell)?.Bind(messages[section][item]));
            _messagesAdapter.ItemViewTypeMapping = message => (int)message.LiveSaleMessageType;
            // The sticky header layout manager keeps the current group's header pinned while its
            // messages scroll.
            MessagesRecyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            MessagesRecyclerView.SetAdapter(_messagesAdapter);

            // The bidding control binds to its own view model.
            BiddingControlView.Bind(_viewModel.LiveSaleBiddingControlViewModel);
        }

        private void SetBindings()
        {
            // Texts read once; they do not follow later changes in the view model.
            SaleNameTextView.Text = _viewModel.SaleNameText;
            SaleLocationTextView.Text = _viewModel.SaleLocationText;
            LoadingTextView.Text = _viewModel.LoadingText;
            ErrorTextView.Text = _viewModel.ErrorViewMessage;
            ClosedTitleTextView.Text = _viewModel.SaleEndedTitle;
            ClosedMessageTextView.Text = _viewModel.SaleEndedMessage;
            ClosedButton.Text = _viewModel.SaleEndedButtonTitle;
            MessagePreviewButton.Text = _viewModel.MessagePreviewButtonTitle;
            MessagesCloseButton.Text = _viewModel.CloseClerkMessagesButtonTitle;

            // Each sale state shows its own view; Opened drives both the lot list and the bidding
            // control.
            Bindings.Add(this.SetBinding(() => _viewModel.LiveSaleViewState.Loading, () => LoadingView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.LiveSaleViewState.Error, () => ErrorView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.LiveSaleViewState.Closed, () => ClosedView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.LiveSaleViewState.Opened, () => CellsRecyclerView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.LiveSaleViewState.Opened, () => BiddingControlView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // The snack bar, message preview, clerk messages and proxy bid each follow their own
            // display flag and text.
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySnackBarView, () => SnackBarView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.SnackBarMessage, () => SnackBarTextView.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.SnackBarActionButtonTitle, () => SnackBarActionButton.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySnackBarActionButton, () => SnackBarActionButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayMessagePreview, () => MessagePreviewView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.MessagePreviewText, () => MessagePreviewTextView.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayMessages, () => MessagesView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            Bindings.Add(this.SetBinding(() => _viewModel.ProxyBidLabelText, () => ProxyBidTextView.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayProxyBid, () => ProxyBidTextView.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // The header close button and the sale-ended button both run CloseCommand.
            _commands.Add(CloseButton.SetDetachableClickCommand(_viewModel.CloseCommand));
            _commands.Add(ClosedButton.SetDetachableClickCommand(_viewModel.CloseCommand));
            _commands.Add(ErrorRetryButton.SetDetachableClickCommand(_viewModel.ErrorViewRetryCommand));
            _commands.Add(SnackBarActionButton.SetDetachableClickCommand(_viewModel.SnackBarCommand));
            _commands.Add(MessagePreviewButton.SetDetachableClickCommand(_viewModel.MessagePreviewButtonCommand));
            // The messages panel closes through the messages view model's command, not the sale's.
            _commands.Add(MessagesCloseButton.SetDetachableClickCommand(_viewModel.LiveSaleMessagesViewModel.CloseMessagesCommand));
        }
    }
}
