/*
 * Shows one sundry invoice: the fragment builds its view model from a JSON-serialized input stored
 * in its arguments, binds its labels, amounts, status, charge reasons and invoice item views to
 * that view model, and switches between loading, error and content panels as the view model's
 * state changes. Taps on the VAT switch, pay and error buttons are forwarded to view model
 * commands. Through the navigation service interface, which it holds only while started, the view
 * model can open the payment screen. When that screen returns, the fragment asks the view model to
 * fetch the invoice again.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Droid.Views;
using RenleMex.BuyerApp.Core.Helpers;
using GalaSoft.MvvmLight.Helpers;
using static RenleMex.BuyerApp.Core.ViewModels.Sundry.SundryInvoiceDetailsViewModel;
using static RenleMex.BuyerApp.Core.ViewModels.RalteMex.PurchaseCellViewModel;
using ClipboardManager = Android.Content.ClipboardManager;
using static RenleMex.BuyerApp.Core.ViewModels.RalteMex.PaymentViewModel;
using Android.Graphics;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Fragments.Sundry
{
    public class SundryInvoiceDetailsFragment : NavigationChildFragment, SundryInvoiceDetailsViewModel.INavigationService
    {
        /// <summary>
        /// Bundle key shared by NewInstance, which writes the serialized input, and OnCreate, which
        /// reads it back.
        /// </summary>
        const string InputKey = "sundryDetailsInput";

        /// <summary>
        /// Will hold the fragment view model
        /// </summary>
        SundryInvoiceDetailsViewModel _viewModel;

        /// <summary>
        /// Payment activity launcher
        /// </summary>
        ActivityResultLauncher _paymentResultLauncher;

        #region Exposes / Expose

        /// <summary>
        /// View references are filled in OnCreateView and used by SetBindings and the callbacks, so
        /// none of them is valid before the view is inflated.
        /// </summary>
        ViewAnimator _viewAnimator;

        LoadingView _loadingView;

        NewDesignErrorView _errorView;

        TextView _statusLabel;

        RelativeLayout _statusBackground;

        ImageView _statusIcon;

        TextView _invoiceNumberTitle;

        TextView _totalDueLabel;

        TextView _totalDueValue;

        TextView _totalInvoiceLabel;

        TextView _totalInvoiceValue;

        TextView _totalInvoiceBottomLabel;

        TextView _totalInvoiceBottomValue;

        TextView _totalDueBottomLabel;

        TextView _totalDueBottomValue;

        TextView _totalPriceLabel;

        TextView _totalPriceValue;

        TextView _totalVatLabel;

        TextView _totalVatValue;

        TextView _chargeReasonLabel;

        LinearLayout _chargeReasonValues;

        TextView _issueDateLabel;

        TextView _issueDate;

        TextView _dueOnLabel;

        TextView _dueOnDate;

        TextView _invoiceItemsTitle;

        TextView _invoiceItemsShowLabel;

        Button _invoiceItemsVatSwitchButton;

        ViewGroup _invoicePayLayout;

        Button _invoicePayButton;

        LinearLayout _invoiceItemsList;

        /// <summary>
        /// Stores bindings between View Model and UI elements
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Store the event to command info
        /// </summary>
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        #endregion

        #region Lifecycle

        /// <summary>
        /// Factory for the fragment: the input travels as JSON inside the arguments bundle, so the
        /// platform can restore it when it recreates the fragment.
        /// </summary>
        public static SundryInvoiceDetailsFragment NewInstance(Input input)
        {
            Bundle args = new Bundle();
            args.PutAsSerializedJson(InputKey, input);
            return new SundryInvoiceDetailsFragment { Arguments = args };
        }

        /// <summary>
        /// A view model has to be created irrespective of the situation
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            // The input is read before the view model is requested because the factory lambda
            // captures it; ViewDidLoad is then called each time OnCreate runs.
            base.OnCreate(savedInstanceState);

            var fragmentInput = Arguments.GetFromSerializedJson<SundryInvoiceDetailsViewModel.Input>(InputKey);
            _viewModel = ViewModelProviders.Of(this).Get(
                () => DependencyLocator.Current.CreateSundryInvoiceDetailsViewModel(fragmentInput));
            _viewModel.ViewDidLoad();

            // The launcher is registered here in OnCreate because AndroidX requires result
            // launchers to be registered before the fragment is started; NavigateToPayment only
            // launches it.
            _paymentResultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(OnPaymentActivityResult));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated without attaching it to the container, since the fragment
            // manager adds it.
            var view = inflater.Inflate(Resource.Layout.fragment_sundry_details, container, false);

            // Navigation bar and status bar styling is set on each inflation, before the views are
            // looked up.
            NavigationBarColorResource = Resource.Color.obrovio_light_grey;
            NavigationBarTextColorResource = Resource.Color.obrovio_primary_blue;
            NavigationBarIconColorResource = Resource.Color.obrovio_primary_blue;
            IsStatusBarDark = true;
            // setup views
            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.fragment_sundry_details_view_animator);
            // The error and loading views are children of the view animator, which
            // OnViewStateChanged later switches between by these IDs.
            _errorView = view.FindViewById<NewDesignErrorView>(Resource.Id.fragment_sundry_details_error_state);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.fragment_sundry_details_loading_state);
            _loadingView.ApplyNewDesignSystemTheme();

            _statusLabel = view.FindViewById<TextView>(Resource.Id.sundry_status_title_label);
            _statusIcon = view.FindViewById<ImageView>(Resource.Id.sundry_status_icon);
            _statusBackground = view.FindViewById<RelativeLayout>(Resource.Id.sundry_status_background);
            _invoiceNumberTitle = view.FindViewById<TextView>(Resource.Id.sundry_invoice_number_title);
            _totalDueLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_due_label);
            _totalDueValue = view.FindViewById<TextView>(Resource.Id.sundry_total_due_value);
            _totalInvoiceLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_invoice_label);
            _totalInvoiceValue = view.FindViewById<TextView>(Resource.Id.sundry_total_invoice_value);
            _chargeReasonLabel = view.FindViewById<TextView>(Resource.Id.sundry_charge_reason_label);
            _chargeReasonValues = view.FindViewById<LinearLayout>(Resource.Id.sundry_charge_reason_values_content);
            _issueDateLabel = view.FindViewById<TextView>(Resource.Id.sundry_issue_date_label);
            _issueDate = view.FindViewById<TextView>(Resource.Id.sundry_issue_date_value);
            _dueOnLabel = view.FindViewById<TextView>(Resource.Id.sundry_due_on_label);
            _dueOnDate = view.FindViewById<TextView>(Resource.Id.sundry_due_on_value);
            _invoiceItemsTitle = view.FindViewById<TextView>(Resource.Id.sundry_invoice_items_title);
            _invoiceItemsShowLabel = view.FindViewById<TextView>(Resource.Id.sundry_invoice_items_show_label);
            _invoiceItemsVatSwitchButton = view.FindViewById<Button>(Resource.Id.sundry_invoice_items_switch_button);
            _invoiceItemsList = view.FindViewById<LinearLayout>(Resource.Id.sundry_invoice_items);
            _totalInvoiceBottomLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_invoice_summary_label);
            _totalInvoiceBottomValue = view.FindViewById<TextView>(Resource.Id.sundry_total_invoice_summary_value);
            _totalPriceLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_price_label);
            _totalPriceValue = view.FindViewById<TextView>(Resource.Id.sundry_total_price_value);
            _totalVatLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_vat_label);
            _totalVatValue = view.FindViewById<TextView>(Resource.Id.sundry_total_vat_value);
            _totalDueBottomLabel = view.FindViewById<TextView>(Resource.Id.sundry_total_due_summary_label);
            _totalDueBottomValue = view.FindViewById<TextView>(Resource.Id.sundry_total_due_summary_value);
            _invoicePayLayout = view.FindViewById<ViewGroup>(Resource.Id.sundry_pay_layout);
            _invoicePayButton = view.FindViewById<Button>(Resource.Id.sundry_pay_button);

            // Bindings are set only after every view reference has been looked up, because
            // SetBindings reads all of these fields.
            SetBindings();

            return view;
        }

        public override void OnStart()
        {
            // ViewDidAppear runs on every start, before the fragment registers itself as the
            // navigation service.
            base.OnStart();
            _viewModel.ViewDidAppear();
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            // Clearing the service here means the view model holds a reference to the fragment
            // only between OnStart and OnStop.
            _viewModel.NavigationService = null;
        }

        public override void OnDestroyView()
        {
            // The bindings and click commands point at views that are discarded now; detaching
            // them before the next OnCreateView calls SetBindings again keeps old and new views
            // from both being bound.
            base.OnDestroyView();

            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }
        #endregion

        #region Callbacks

        public void NavigateToPayment(PaymentInput input)
        {
            // The payment screen is started through the launcher registered in OnCreate, so its
            // result reaches OnPaymentActivityResult.
            var intent = PaymentActivity.NewIntent(Activity, input);
            _paymentResultLauncher.Launch(intent);
            Activity.OverrideTransition(animationIn: Resource.Animation.slide_in_left, animationOut: Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// The result object and result code are ignored: whatever the payment screen returns, the
        /// invoice details are fetched again so the status and amounts reflect any payment made.
        /// </summary>
        private async void OnPaymentActivityResult(Java.Lang.Object @object)
        {
            await _viewModel.FetchInvoiceDetailsAsync();
        }
        #endregion

        #region Privates

        /// <summary>
        /// Static label texts are copied once here, while values that change are bound so they
        /// update whenever the view model raises a change.
        /// </summary>
        void SetBindings()
        {
            // labels bindings
            Title = _viewModel.Title;
            _loadingView.Message = _viewModel.SundryInvoiceDetailsLoadingText;
            _errorView.SecondaryButtonText = _viewModel.ErrorSecondaryButtonTitle;
            _totalDueLabel.Text = _viewModel.TotalDueLabel;
            _totalInvoiceLabel.Text = _viewModel.TotalInvoiceLabel;
            _chargeReasonLabel.Text = _viewModel.ChargeReasonLabel;
            _issueDateLabel.Text = _viewModel.IssueDateLabel;
            _dueOnLabel.Text = _viewModel.DueOnLabel;
            _totalDueBottomLabel.Text = _viewModel.TotalDueLabel;
            _totalInvoiceBottomLabel.Text = _viewModel.TotalInvoiceLabel;
            _totalPriceLabel.Text = _viewModel.TotalPriceLabel;
            _totalVatLabel.Text = _viewModel.TotalVatLabel;
            _invoiceItemsTitle.Text = _viewModel.InvoiceItemsTitle;
            _invoiceItemsShowLabel.Text = _viewModel.ShowLabel;

            // Payment status styling and charge reason chips are built once from the current view
            // model values and are not refreshed by any binding.
            FormatPaymentStatus();
            AddChargeReasons();

            // property bindings
            _bindings.Add(this.SetBinding(() => _viewModel.PaymentStatus, () => _statusLabel.Text));

            // Total due and total invoice amounts are each bound twice, once to the header and
            // once to the summary at the bottom.
            _bindings.Add(this.SetBinding(() => _viewModel.TotalDueAmount, () => _totalDueValue.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.TotalInvoiceAmount, () => _totalInvoiceValue.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.IssueDate, () => _issueDate.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.DueDate, () => _dueOnDate.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.TotalDueAmount, () => _totalDueBottomValue.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.TotalInvoiceAmount, () => _totalInvoiceBottomValue.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.TotalPriceAmount, () => _totalPriceValue.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.TotalVatAmount, () => _totalVatValue.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.VatSwitchButtonTitle, () => _invoiceItemsVatSwitchButton.Text));

            _bindings.Add(this.SetBinding(() => _viewModel.PayButtonTitle, () => _invoicePayButton.Text));

            // The items collection drives AddInvoiceItems, which either rebuilds the item views or
            // updates them in place.
            _bindings.Add(this.SetBinding(() => _viewModel.InvoiceVehicles)
                        .WhenSourceChanges(AddInvoiceItems));

            _bindings.Add(this.SetBinding(() => _viewModel.SundryInvoiceNumberTitle)
                     .WhenSourceChanges(FormatInvoiceNumberTitle));

            // Each change of the current state calls OnViewStateChanged, which picks the panel
            // shown by the view animator.
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentViewState.CurrentState)
                              .WhenSourceChanges(OnViewStateChanged));

            // Pay button visibility follows ShouldDisplayPaymentButton through the visibility
            // converter, with false given as the source fallback value.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayPaymentButton, () => _invoicePayLayout.Visibility, BindingMode.Default, false)
                              .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            // command bindings
            _eventToCommandInfo.Add(_invoiceItemsVatSwitchButton.SetDetachableClickCommand(_viewModel.VatButtonTappedCommand));
            // Each command hookup is stored so OnDestroyView can detach it together with the
            // property bindings.
            _eventToCommandInfo.Add(_invoicePayButton.SetDetachableClickCommand(_viewModel.PayButtonTappedCommand));
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.ErrorPrimaryButtonTappedCommand));
            _eventToCommandInfo.Add(_errorView.SetSecondaryDetachableCommand(_viewModel.ErrorSecondaryButtonTappedCommand));

        }


        /// <summary>
        /// The three checks are independent ifs, so if more than one flag is set the last match
        /// wins: content over loading, and loading over error.
        /// </summary>
        void OnViewStateChanged()
        {
            if (_viewModel.CurrentViewState.Error)
            {
                // Error texts and the secondary button's visibility are read again each time the
                // error panel is shown, so they match the latest error.
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_sundry_details_error_state);
                _errorView.TitleText = _viewModel.ErrorMessageTitle;
                _errorView.MessageText = _viewModel.ErrorMessageDescription;
                _errorView.PrimaryButtonText = _viewModel.ErrorPrimaryButtonTitle;
                _errorView.SetSecondaryButtonVisibility(_viewModel.HasSecondaryErrorButton);
            }

            if (_viewModel.CurrentViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_sundry_details_loading_state);
            }

            if (_viewModel.CurrentViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_sundry_details_success_state);
            }
        }

        /// <summary>
        /// Sets the plain title text first; the link and color spans below are applied to
        /// substrings of that text, so they must come after it.
        /// </summary>
        void FormatInvoiceNumberTitle()
        {
            _invoiceNumberTitle.Text = _viewModel.SundryInvoiceNumberTitle;

            if (_viewModel.SundryInvoiceNumber != null)
            {
                // When an invoice number exists, that part of the title becomes a link that copies
                // it via OnInvoiceNumberPressed; the "#" is shown in separator grey and the number
                // in primary text color.
                _invoiceNumberTitle.AddLink(_viewModel.SundryInvoiceNumber, string.Empty, OnInvoiceNumberPressed);
                _invoiceNumberTitle.ColorSubstring("#", Resource.Color.obrovio_grey_separators_and_lines);
                _invoiceNumberTitle.ColorSubstring(_viewModel.SundryInvoiceNumber, Resource.Color.obrovio_primary_text);
            }
        }

        /// <summary>
        /// Builds or refreshes one SundryInvoiceItemView per invoice vehicle in the items
        /// container.
        /// </summary>
        void AddInvoiceItems()
        {
            var itemsToDisplay = _viewModel.InvoiceVehicles.Count;
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            var displayMetrics = Resources.DisplayMetrics;
            // Converts a 24 dp bottom margin to pixels; at a density of 2.0 this gives 48 px
            // between items.
            var bottomMargin = (int)(24 * displayMetrics.Density);
            layoutParams.BottomMargin = bottomMargin;

            // When the container already holds exactly one view per item, the views are reused and
            // only their VAT values are updated; with zero items and an empty container this
            // returns without change.
            if (_invoiceItemsList.ChildCount == itemsToDisplay)
            {
                for (var i = 0; i < itemsToDisplay; i++)
                {
                    (_invoiceItemsList.GetChildAt(i) as SundryInvoiceItemView).UpdateVatValues(_viewModel.InvoiceVehicles[i]);
                }
                return;
            }

            // Otherwise a new view is created, bound and appended for each item; all of them share
            // the same layout params instance.
            for (var i = 0; i < itemsToDisplay; i++)
            {
                var item = new SundryInvoiceItemView(Context);
                item.Bind(_viewModel.InvoiceVehicles[i]);
                item.LayoutParameters = layoutParams;
                _invoiceItemsList.AddView(item);
            }
        }

        /// <summary>
        /// Purchase invoices get the success colors, background and OK icon; every other invoice
        /// type gets the due style.
        /// </summary>
        void FormatPaymentStatus()
        {
            var isPurchasePaymentStatus = _viewModel.InvoiceTypeViewModel == InvoiceTypeViewModel.Purchase;
            int textColor;
            int backgroundResource;
            int iconResource;
            if (isPurchasePaymentStatus)
            {
                textColor = Resource.Color.obrovio_success_dark;
                backgroundResource = Resource.Drawable.responsive_status_outer_background_success;
                iconResource = Resource.Drawable.icon_ok;
            }
            else
            {
                textColor = Resource.Color.obrovio_due_dark;
                backgroundResource = Resource.Drawable.responsive_status_outer_background_due;
                iconResource = Resource.Drawable.icon_due;
            }
            // Colors and drawables are resolved through the compat helpers on the fragment's
            // context.
            _statusLabel.SetTextColor(Context.GetColorCompat(textColor));
            _statusIcon.SetImageResource(iconResource);
            _statusBackground.Background = Context.GetDrawableCompat(backgroundResource);
        }

        /// <summary>
        /// Adds one chip-styled bold TextView per charge reason to the horizontal values container;
        /// an empty list adds nothing.
        /// </summary>
        void AddChargeReasons()
        {
            var reasonsToDisplay = _viewModel.ChargeReasons.Count;
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            
            var displayMetrics = Resources.DisplayMetrics;
            // Converts 8 dp and 4 dp to pixels; at a density of 3.0 these are 24 px horizontal and
            // 12 px vertical padding, and the 8 dp value is also used as the end margin between
            // chips.
            var padding = (int)(8 * displayMetrics.Density);
            var smallPadding = (int)(4 * displayMetrics.Density);
            layoutParams.MarginEnd = padding;
        

            for (int i = 0; i < reasonsToDisplay; i++)
            {
                // Each chip takes its text from the charge reason at the same index.
                var chargeReason = new TextView(Context)
                {
                    Text = _viewModel.ChargeReasons[i],
                    Typeface = Typeface.DefaultBold,
                    Background = Context.GetDrawableCompat(Resource.Drawable.chip_default_background)
                };
                chargeReason.SetTextColor(Context.GetColorCompat(Resource.Color.obrovio_dark_grey_background));
                chargeReason.SetPadding(padding, smallPadding, padding, smallPadding);
                chargeReason.LayoutParameters = layoutParams;
                // The same layout params object is given to every chip, both as its own parameters
                // and when it is added.
                _chargeReasonValues.AddView(chargeReason,layoutParams);
            }
        }

        /// <summary>
        /// Copies the invoice number to the system clipboard when the title link is tapped.
        /// </summary>
        void OnInvoiceNumberPressed()
        {
            var clipboard = (ClipboardManager)Activity.GetSystemService(Android.Content.Context.ClipboardService);
            // The clip is plain text labeled "Invoice number" and holds only the number, not the
            // whole title.
            var clip = Android.Content.ClipData.NewPlainText("Invoice number", _viewModel.SundryInvoiceNumber);
            clipboard.PrimaryClip = clip;

            //Do not show toast on Android 13. OS will automatically do it instead
            if (!AndroidVersionHelper.IsAtLeast33)
            {
                // On older Android versions a short toast confirms the copy.
                Toast.MakeText(Context, AppResources.ClipboardCopyTextAndroid, ToastLength.Short).Show();
            }
        }

        #endregion
    }
}
