/*
 * Shows an invoice's details in a bottom sheet dialog, filling its views from an
 * InvoiceDetailsViewModel built from the input passed in the fragment arguments. OnCreate must run
 * first: it creates the view model and registers the two activity-result launchers, and
 * OnCreateDialog then finds every view and wires it to that view model. While the fragment is
 * started it acts as the view model's navigation service, launching the payment and book-delivery
 * activities. It handles their results by rearranging the enclosing navigation fragment's back
 * stack. Most values are copied once, a few stay in step through MVVM Light bindings, and button
 * commands are detached on dismiss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Deliveries;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using Google.Android.Material.BottomSheet;
using GalaSoft.MvvmLight.Helpers;
using Color = Android.Graphics.Color;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    public class InvoiceDetailsFragment : BottomSheetDialogFragment, InvoiceDetailsViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance stores the input under this key and OnCreate reads it back under the same
        /// key, so both sides must use this one constant.
        /// </summary>
        private const string InputKey = "invoiceInput";

        /// <summary>
        /// Holding the Binding objects in a field keeps them referenced for the fragment's
        /// lifetime; MVVM Light bindings that nothing references can be garbage-collected and then
        /// stop updating.
        /// </summary>
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings =
            new List<GalaSoft.MvvmLight.Helpers.Binding>();

        /// <summary>
        /// Filled by SetBindings with the back and pay click handlers so that OnDismiss can detach
        /// them all.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Both launchers are registered in OnCreate because AndroidX only allows
        /// RegisterForActivityResult before the fragment reaches the started state.
        /// </summary>
        private ActivityResultLauncher _bookDeliveryResultLauncher;

        private Button _backButton;
        private ObservingPlainRecyclerViewAdapter<InvoiceDeliveryMethodViewModel> _deliveryMethodsAdapter;
        private TextView _deliveryOptionsTitle;
        private RecyclerView _deliveryOptionsRecyclerView;
        private ViewGroup _deliveryOptionsSection;
        private TextView _deliveryUnavailableTextView;
        private TextView _invoiceDateLabel;
        private TextView _invoiceDateValue;
        private TextView _invoiceDetailsTitleTextView;
        private TextView _invoiceNumberLabel;
        private TextView _invoiceNumberValue;
        private TextView _invoicePaymentInformationTextView;
        private TextView _invoiceSaleInformationLabel;
        private TextView _invoiceSaleInformationValue;
        private TextView _invoiceStatusLabel;
        private TextView _outstandingBalanceLabel;
        private TextView _outstandingBalanceValue;
        private Button _payButton;
        private ActivityResultLauncher _paymentResultLauncher;
        private TextView _priceLabel;
        private TextView _priceValue;
        private TextView _transportMethodGuidanceText;
        private TextView _totalPriceLabel;
        private TextView _totalPriceValue;
        private TextView _vatPriceLabel;
        private TextView _vatPriceValue;
        private InvoiceDetailsViewModel _viewModel;

        /// <summary>
        /// The input travels in the Arguments bundle rather than a field, so it is still there when
        /// Android recreates the fragment and OnCreate reads it again.
        /// </summary>
        public static InvoiceDetailsFragment NewInstance(InvoiceDetailsViewModel.Input input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            return new InvoiceDetailsFragment
            {
                Arguments = bundle
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<InvoiceDetailsViewModel.Input>(InputKey);
            // Every later step uses this view model, including OnCreateDialog, the adapter setup
            // and the navigation callbacks, so it must exist before the dialog is built.
            _viewModel = DependencyLocator.Current.CreateInvoiceViewModel(input);

            _bookDeliveryResultLauncher = RegisterForActivityResult(
                new ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(OnBookDeliveryActivityResult));

            _paymentResultLauncher = RegisterForActivityResult(
                new ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(OnPaymentActivityResult));
        }

        public override void OnStart()
        {
            base.OnStart();

            // The view model's NavigationService points at this fragment only between OnStart and
            // OnStop. Navigation requests therefore reach it only while it is started, and the
            // view model keeps no reference to a stopped fragment.
            _viewModel.ViewWillAppear();
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // BottomSheetDialogFragment's base implementation creates a BottomSheetDialog. The
            // cast is needed so the inflated layout can be set as the sheet's content.
            var dialog = base.OnCreateDialog(savedInstanceState) as BottomSheetDialog;
            var view = View.Inflate(Context, Resource.Layout.view_fragment_invoice_details, null);
            dialog.SetContentView(view);

            // After SetContentView the layout's parent is the bottom sheet container that
            // BottomSheetBehavior.From expects. Skipping the collapsed state and forcing expanded
            // makes the sheet open at full height and close without stopping halfway, and MaxWidth
            // caps its width on wide screens.
            var parent = view.Parent as View;
            var bottomSheetBehavior = BottomSheetBehavior.From(parent);
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
            bottomSheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.bottomSheetMaxWidth);

            // Invoice details header
            _invoiceDetailsTitleTextView = view.FindViewById<TextView>(Resource.Id.invoiceDetailsTitleTextView);
            _invoiceStatusLabel = view.FindViewById<TextView>(Resource.Id.invoiceStatusLabel);
            _invoicePaymentInformationTextView =
                view.FindViewById<TextView>(Resource.Id.invoicePaymentInformationTextView);

            // Invoice number
            _invoiceNumberLabel = view.FindViewById<TextView>(Resource.Id.invoiceNumberLabel);
            _invoiceNumberValue = view.FindViewById<TextView>(Resource.Id.invoiceNumberValue);

            // Invoice date
            _invoiceDateLabel = view.FindViewById<TextView>(Resource.Id.invoiceDateLabel);
            _invoiceDateValue = view.FindViewById<TextView>(Resource.Id.invoiceDateValue);

            // Sale Information
            _invoiceSaleInformationLabel = view.FindViewById<TextView>(Resource.Id.invoiceSaleInformationLabel);
            _invoiceSaleInformationValue = view.FindViewById<TextView>(Resource.Id.invoiceSaleInformationValue);

            // Invoice price
            _priceLabel = view.FindViewById<TextView>(Resource.Id.priceLabel);
            _priceValue = view.FindViewById<TextView>(Resource.Id.priceValue);

            // VAT price
            _vatPriceLabel = view.FindViewById<TextView>(Resource.Id.vatPriceLabel);
            _vatPriceValue = view.FindViewById<TextView>(Resource.Id.vatPriceValue);

            // Total Price
            _totalPriceLabel = view.FindViewById<TextView>(Resource.Id.totalPriceLabel);
            _totalPriceValue = view.FindViewById<TextView>(Resource.Id.totalPriceValue);

            // Outstanding balance
            _outstandingBalanceLabel = view.FindViewById<TextView>(Resource.Id.outstandingBalanceLabel);
            _outstandingBalanceValue = view.FindViewById<TextView>(Resource.Id.outstandingBalanceValue);

            // Transport method label
            _transportMethodGuidanceText = view.FindViewById<TextView>(Resource.Id.transportmethodguidancetext);

            // Delivery options
            _deliveryOptionsSection = view.FindViewById<ViewGroup>(Resource.Id.deliveryOptionsSection);
            _deliveryOptionsTitle = view.FindViewById<TextView>(Resource.Id.deliveryOptionsTitle);
            _deliveryOptionsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.deliveryOptionsRecyclerView);
            // Has to come after the recycler view is found, because it sets the adapter and layout
            // manager on that view.
            SetupDeliveryMethodsRecyclerView();
            _deliveryUnavailableTextView = view.FindViewById<TextView>(Resource.Id.deliveryUnavailableTextView);

            _backButton = view.FindViewById<Button>(Resource.Id.backButton);
            _payButton = view.FindViewById<Button>(Resource.Id.payButton);

            // Has to run after every FindViewById above, since it writes to each view field and to
            // the delivery-methods adapter.
            SetBindings();

            return dialog;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // Removes the back and pay click handlers added in SetBindings, so the buttons stop
            // sending commands to the view model.
            _eventToCommandInfo.DetachAll();
        }

        public void NavigateToPayment(PaymentViewModel.PaymentInput input)
        {
            var intent = PaymentActivity.NewIntent(Activity, input);
            // Launching through the registered launcher routes the payment activity's result to
            // OnPaymentActivityResult.
            _paymentResultLauncher.Launch(intent);
            Activity.OverrideTransition(Resource.Animation.slide_up_in, Resource.Animation.nav_default_enter_anim, true);
        }

        public void NavigateToBookDelivery(BookDeliveryViewModel.BookDeliveryInput bookDeliveryInput)
        {
            var intent = BookDeliveryActivity.NewIntent(Context, bookDeliveryInput);
            // The book-delivery result comes back to OnBookDeliveryActivityResult through this
            // launcher.
            _bookDeliveryResultLauncher.Launch(intent);
        }

        private void OnBookDeliveryActivityResult(Java.Lang.Object result)
        {
            // A missing result, intent or extra all count as false. Nothing changes unless the
            // booking activity reported a successful booking.
            var didSubmitRequest =
                (result as ActivityResult)?.Data?.GetBooleanExtra(
                    "SuccessfullyBookedDelivery",
                    false) ?? false;
            var navigateToDeliveries = (result as ActivityResult)?.Data?.GetBooleanExtra(
                "ShouldNavigateToDeliveries",
                false) ?? false;

            var rootNavFragment = this.FindNavigationRootFragment().NavigationParent as NavigationFragment;

            if (didSubmitRequest)
            {
                // Go back to details.
                rootNavFragment.ChildFragmentManager.PopBackStack(null,
                    AndroidX.Fragment.App.FragmentManager.PopBackStackInclusive);

                if (navigateToDeliveries)
                {
                    // Close detail in RalteMex > My Deliveries tab
                    rootNavFragment.PresentFragment(DeliveriesHomeFragment.NewInstance());
                    return;
                }

                // Back to RalteMex > Purchases tab
                rootNavFragment.PresentFragment(PurchasesFragment.NewInstance());
            }
        }

        /// <summary>
        /// Acts only when the payment activity returned DidPressPurchasesButtonKey as true; any
        /// other outcome leaves the sheet open.
        /// </summary>
        private void OnPaymentActivityResult(Java.Lang.Object result)
        {
            var didPressPurchasesButton =
                (result as ActivityResult)?.Data?.GetBooleanExtra("DidPressPurchasesButtonKey", false) ?? false;
            if (didPressPurchasesButton)
            {
                var rootNavFragment = this.FindNavigationRootFragment().NavigationParent as NavigationFragment;
                // Flags of 0 pop entries above the one named "PurchasesFragment" and keep that
                // entry on top.
                rootNavFragment?.ChildFragmentManager.PopBackStack("PurchasesFragment", 0);
                // The search accepts a PurchaseDetailsFragment too, but the `as PurchasesFragment`
                // cast turns that match into null. So the list is refreshed only when the first
                // match is a PurchasesFragment.
                var purchasesFragment = this.FindNavigationRootFragment().ParentFragmentManager.Fragments
                        .FirstOrDefault(it => it is PurchasesFragment || it is PurchaseDetailsFragment)
                    as PurchasesFragment;
                if (purchasesFragment != null)
                {
                    purchasesFragment.RefreshPurchasesList();
                }

                // The sheet is closed after the back stack is rewound, so the user lands on the
                // purchases screen.
                Dismiss();
            }
        }

        private void SetupDeliveryMethodsRecyclerView()
        {
            // The adapter is built from the view model's DeliveryMethods collection, with the two
            // methods below creating and filling each cell. A three-column grid lays out the
            // options.
            _deliveryMethodsAdapter = _viewModel.DeliveryMethods.GetRecyclerViewAdapter(
                CreateDeliveryMethodViewHolder,
                BindDeliveryMethodViewHolder);

            _deliveryOptionsRecyclerView.SetAdapter(_deliveryMethodsAdapter);
            _deliveryOptionsRecyclerView.SetLayoutManager(new GridLayoutManager(Context, 3));
        }

        private RecyclerView.ViewHolder CreateDeliveryMethodViewHolder(ViewGroup parent, int viewType)
        {
            // Passing the parent with attachToRoot false gives the item correct layout params
            // while leaving it to the RecyclerView to attach it.
            return new DeliveryMethodViewHolder(LayoutInflater.Inflate(Resource.Layout.item_delivery_method, parent,
                false));
        }

        private void BindDeliveryMethodViewHolder(RecyclerView.ViewHolder viewHolder,
            InvoiceDeliveryMethodViewModel viewModel,
            int position)
        {
            (viewHolder as DeliveryMethodViewHolder).Bind(viewModel);
        }

        private void SetBindings()
        {
            // The adapter's SelectedItem is the source and the view model the target, so a
            // delivery method picked in the grid is pushed into SelectedDeliveryMethod.
            _bindings.Add(this.SetBinding(
                    () => _deliveryMethodsAdapter.SelectedItem,
                    () => _viewModel.SelectedDeliveryMethod));

            // No target is bound; each change of PayButtonText just calls UpdatePayButtonTitle to
            // copy the new text onto the button.
            _bindings.Add(this.SetBinding(
                () => _viewModel.PayButtonText).WhenSourceChanges(UpdatePayButtonTitle));

            // Invoice Details
            _invoiceDetailsTitleTextView.Text = _viewModel.Title;
            _invoiceStatusLabel.Background = _viewModel.InvoiceTypeVM.GetBackground(Context);
            _invoiceStatusLabel.SetTextColor(_viewModel.InvoiceTypeVM.GetTextColor(Context));
     
            _invoiceStatusLabel.Text = _viewModel.InvoiceTypeText;
            _invoicePaymentInformationTextView.Text = _viewModel.PaymentInformationText;
            _invoicePaymentInformationTextView.Visibility =
                BindingConverters.VisibilityGoneConverter(_viewModel.HasPaymentInformation);

            // AddLink is applied only when the view model reports that the payment information
            // contains a link. It receives the placeholder text and the link value.
            if (_viewModel.PaymentInformationHasLink)
            {
                _invoicePaymentInformationTextView.AddLink(_viewModel.PaymentInformationLinkPlaceholder,
                    _viewModel.PaymentInformationLinkValue);
            }

            _invoiceNumberLabel.Text = _viewModel.InvoiceNumberLabel;
            _invoiceNumberValue.Text = _viewModel.InvoiceNumberValue;
            _invoiceDateLabel.Text = _viewModel.InvoiceDateLabel;
            _invoiceDateValue.Text = _viewModel.InvoiceDateValue;
            _invoiceSaleInformationLabel.Text = _viewModel.InvoiceSaleInformationLabel;
            _invoiceSaleInformationValue.Text = _viewModel.InvoiceSaleInformationValue;
            _priceLabel.Text = _viewModel.InvoicePriceLabel;
            _priceValue.Text = _viewModel.InvoicePriceValue;
            _vatPriceLabel.Text = _viewModel.InvoiceVatPriceLabel;
            _vatPriceValue.Text = _viewModel.InvoiceVatPriceValue;
            _totalPriceLabel.Text = _viewModel.InvoiceTotalPriceLabel;
            _totalPriceValue.Text = _viewModel.InvoiceTotalPriceValue;
            _outstandingBalanceLabel.Text = _viewModel.InvoiceOutstandingBalanceLabel;
            _outstandingBalanceValue.Text = _viewModel.InvoiceOutstandingBalanceValue;

            // Transport method label
            _deliveryOptionsTitle.Text = _viewModel.DeliveryMethodsLabelText;
            // This one is bound rather than assigned, so the guidance text follows later changes
            // to InvoiceTransportMethodGuidanceText.
            _bindings.Add(this.SetBinding(() => _viewModel.InvoiceTransportMethodGuidanceText, () => _transportMethodGuidanceText.Text));

            // Footer CTA's
            _backButton.Text = _viewModel.BackButtonText;
            // The pay button's visibility comes from ShouldDisplayPayButton once; its text is kept
            // current by the PayButtonText binding above.
            _payButton.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayPayButton);

            _deliveryOptionsSection.Visibility =
                BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayDeliveryMethods);
            _deliveryUnavailableTextView.Text = _viewModel.NotEligibleForDeliveryText;
            // The phone number is added to the message text whether or not the message is shown;
            // its visibility is set next from a separate flag.
            _deliveryUnavailableTextView.AddPhoneNumber(_viewModel.NotEligibleForDeliveryPhoneNumber);

            _deliveryUnavailableTextView.Visibility =
                BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayNotEligibleForDeliveryMessage);

            // SetDetachableClickCommand returns the handle needed to unhook the command. It is
            // kept in _eventToCommandInfo for OnDismiss.
            _eventToCommandInfo.Add(_backButton.SetDetachableClickCommand(_viewModel.BackCommand));
            _eventToCommandInfo.Add(_payButton.SetDetachableClickCommand(_viewModel.PayCommand));
        }

        private void UpdatePayButtonTitle()
        {
            // Reads the current value from the view model rather than one passed by the binding,
            // so the button always shows the latest text.
            _payButton.Text = _viewModel.PayButtonText;
        }
    }
}
