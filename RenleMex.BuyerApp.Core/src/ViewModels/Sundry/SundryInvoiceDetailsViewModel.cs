/*
 * Loads one sundry invoice by id, turns the result into formatted strings and per-vehicle groups
 * of line items for a details screen, and moves a shared view state between loading, error and
 * content. ViewDidLoad starts the fetch, and only a successful fetch stores the breakdown that the
 * analytics parameters, overdue days and vehicle list are built from. Failures are split into an
 * account error, which offers contact-us, and other API errors, which offer a retry. A VAT toggle
 * rewrites every line item in place, and the pay command logs an action before asking the
 * navigation service to open the payment link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.Sundry
{
    public partial class SundryInvoiceDetailsViewModel : ObservableObject
    {
        # region Private

        private readonly IInvoicesService _invoicesService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IUrlOpener _urlOpener;
        private IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Caller-supplied data that is known before any fetch: the invoice id to fetch, status,
        /// invoice type, charge reasons, vehicle registrations and payment link.
        /// </summary>
        private Input _input;
        /// <summary>
        /// Null until the first successful fetch. Each later success replaces it, and a failed
        /// fetch leaves the previous value in place because the assignment never runs.
        /// </summary>
        private InvoiceBreakdown _invoiceBreakdown;
        private const string ScreenName = "invoice_details";
        private const string ApiCallCompleteActionName = "api-call-complete";
        private const string PaymentActionName = "pay-invoice";
        private const string DateFormat = "dd-MM-yyyy";
        /// <summary>
        /// Compared exactly and case-sensitively with the raw status, so any other value, null
        /// included, shows the pay button.
        /// </summary>
        private const string PaidStatus = "Paid";

        private void LogViewWillAppear() => _analyticsLogger.LogState(ScreenName, null);

        private void LogApiCallCompleteAction()
        {
            var parameters = CreateInvoiceDetailsParameters();
            _analyticsLogger.LogAction(ApiCallCompleteActionName, parameters, false);
        }

        private void LogPayInvoiceTappedAction()
        {
            var parameters = CreateInvoiceDetailsParameters();
            _analyticsLogger.LogAction(PaymentActionName, parameters, false);
        }

        /// <summary>
        /// Builds a fresh dictionary on each call from the current input and bound values. It reads
        /// the breakdown through GetOverdueDays, so it must run only after a fetch has succeeded.
        /// </summary>
        private Dictionary<string, string> CreateInvoiceDetailsParameters()
        {
            var parameters = new Dictionary<string, string>();
            // Becomes null rather than "0" when no registration list was supplied.
            parameters["number-of-vrms"] = _input.VrmList?.Count.ToString();
            // A missing VrmList is joined as an empty sequence, because string.Join does not accept a null sequence.
            parameters["vrm-list"] = string.Join("|", _input.VrmList ?? Enumerable.Empty<string>());
            parameters["charge-reason"] = string.Join("|", ChargeReasons);
            // Lower-cased status, a pipe, then the formatted total due. For example, status
            // "Unpaid" with due amount X gives "unpaid|X".
            parameters["invoice-status-amount"] = $"{PaymentStatus?.ToLowerInvariant()}|{TotalDueAmount}";
            parameters["invoice-number"] = SundryInvoiceNumber;
            parameters["days-overdue"] = GetOverdueDays();
            parameters["invoice-type"] = "sundry";
            return parameters;
        }

        /// <summary>
        /// Whole days from the due date to today. For example, due three days ago on an unpaid
        /// invoice gives "3". A due date of today or later, or any invoice type other than Unpaid,
        /// gives "0". TimeSpan.Days truncates toward zero, so a part-day counts as nothing.
        /// </summary>
        private string GetOverdueDays()
        {
            var overdueInterval = DateTime.Today - _invoiceBreakdown.PaymentDueDate;

            if (overdueInterval.Days > 0 && InvoiceTypeViewModel == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid)
            {
                return overdueInterval.Days.ToString();
            }

            return "0";
        }
        # endregion

        # region UI Properties

        #region General
        /// <summary>
        /// Shared object whose CurrentState selects which of the loading, error or content layouts
        /// is shown. FetchInvoiceDetailsAsync is the only code that writes it.
        /// </summary>
        public ViewState CurrentViewState { get; } = new ViewState();

        /// <summary>
        /// Starts true to match the VAT title set in the constructor, and OnVatButtonTapped flips
        /// it.
        /// </summary>
        [ObservableProperty]
        private bool _shouldDisplayTotalVat = true;
        #endregion

        #region Labels
        /// <summary>
        /// Only stores dependencies and sets defaults, and no fetch starts here. The empty vehicle
        /// list lets the VAT toggle run before any data arrives without touching a null list.
        /// </summary>
        public SundryInvoiceDetailsViewModel(
            IInvoicesService invoicesService,
            IAnalyticsLogger analyticsLogger,
            IAppConfiguration appConfiguration,
            IUrlOpener urlOpener,
            Input input)
        {
            _analyticsLogger = analyticsLogger;
            _invoicesService = invoicesService;
            _appConfiguration = appConfiguration;
            _urlOpener = urlOpener;
            _input = input;
            VatSwitchButtonTitle = AppResources.TotalVatIncludedHeaderTitle;
            InvoiceVehicles = new List<SundryVehicleViewModel>();
        }

        public string Title => AppResources.SundryInvoiceDetailsTitle;

        /// <summary>
        /// Comes from the caller's input, not from the fetched breakdown.
        /// </summary>
        public string PaymentStatus => _input.PaymentStatus;

        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeViewModel => _input.InvoiceTypeVm;

        /// <summary>
        /// Set after construction. The pay command calls it with a null check, so if it is never
        /// set a tap only logs.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public string TotalDueLabel => AppResources.SundryInvoicesTotalDue;

        public string TotalInvoiceLabel => AppResources.SundryInvoicesTotalInvoice;

        public string TotalPriceLabel => AppResources.SundryInvoicesTotalPrice;

        public string TotalVatLabel => AppResources.SundryInvoicesTotalVat;

        public string ShowLabel => AppResources.ShowLabel;

        public string ChargeReasonLabel => AppResources.SundryInvoicesChargeReason;

        public List<string> ChargeReasons => _input.ChargeReasons;

        public string IssueDateLabel => AppResources.SundryInvoicesIssueDate;

        public string DueOnLabel => AppResources.SundryInvoicesDueOn;

        public string InvoiceItemsTitle => AppResources.InvoiceItemsTitle;

        public string SundryInvoiceDetailsLoadingText => AppResources.SundryInvoiceDetailsLoadingText;

        /// <summary>
        /// The error texts and the secondary button flag are written only by the
        /// ShouldDisplayCasAccountError setter, so they stay null until the first error.
        /// </summary>
        public string ErrorMessageTitle
        {
            get;
            private set;
        }

        public string ErrorMessageDescription
        {
            get;
            private set;
        }

        public string ErrorPrimaryButtonTitle
        {
            get;
            private set;
        }

        public string ErrorSecondaryButtonTitle => AppResources.SundryInvoicesContactUs;

        public bool HasSecondaryErrorButton
        {
            get;
            private set;
        }

        private bool _shouldDisplayCasAccountError;
        /// <summary>
        /// True selects the account-error texts, turns the primary button into contact-us and hides
        /// the secondary button. False selects the normal texts with a retry button plus a
        /// secondary contact-us button.
        /// </summary>
        public bool ShouldDisplayCasAccountError
        {
            get { return _shouldDisplayCasAccountError; }
            set
            {
                ErrorMessageTitle = value ? AppResources.SundryInvoicesErrorTitleCas : AppResources.SundryInvoicesErrorTitleNormal;
                ErrorMessageDescription = value ? AppResources.SundryInvoicesErrorDescriptionCas : AppResources.SundryInvoicesErrorDescriptionNormal;
                ErrorPrimaryButtonTitle = value ? AppResources.SundryInvoicesContactUs : AppResources.TryAgain;
                HasSecondaryErrorButton = !value;
                _shouldDisplayCasAccountError = value;
            }
        }

        /// <summary>
        /// The toolkit generates public notifying properties from these fields, and all of them are
        /// filled by UpdateInvoiceDetailsInfo after a successful fetch.
        /// </summary>
        [ObservableProperty]
        private string _sundryInvoiceNumberTitle;

        [ObservableProperty]
        private string _sundryInvoiceNumber;

        [ObservableProperty]
        private string _totalDueAmount;

        [ObservableProperty]
        private string _totalInvoiceAmount;

        [ObservableProperty]
        private string _totalPriceAmount;

        [ObservableProperty]
        private string _totalVatAmount;

        [ObservableProperty]
        private string _issueDate;

        [ObservableProperty]
        private string _dueDate;

        [ObservableProperty]
        private string _vatSwitchButtonTitle;

        [ObservableProperty]
        private string _payButtonTitle;

        [ObservableProperty]
        private bool _shouldDisplayPaymentButton;

        [ObservableProperty]
        private List<SundryVehicleViewModel> _invoiceVehicles;
        #endregion

        #endregion

        #region Actions

        /// <summary>
        /// Logs a screen-state event each time the view appears, separate from the one-time load.
        /// </summary>
        public void ViewDidAppear()
        {
            LogViewWillAppear();
        }

        /// <summary>
        /// Async void so the view lifecycle can call it without awaiting, and the fetch task itself
        /// is awaited here.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchInvoiceDetailsAsync();
        }

        /// <summary>
        /// Switches to loading, then fetches. A reauth cancellation returns early and leaves the
        /// state at loading. An account error or another API exception sets the error texts and
        /// switches to error. Success fills the bound values, logs, then shows content.
        /// </summary>
        public virtual async Task FetchInvoiceDetailsAsync()
        {
            CurrentViewState.CurrentState = ViewState.State.Loading;

            try
            {
                _invoiceBreakdown = await _invoicesService.FetchInvoiceDetails(_input.InvoiceId);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                return;
            }
            catch (RalteMexService.CasAccountException)
            {
                // The error texts are chosen before the state flips, so they are in place when the
                // error layout appears.
                ShouldDisplayCasAccountError = true;
                CurrentViewState.CurrentState = ViewState.State.Error;
                return;
            }
            catch (ApiException)
            {
                ShouldDisplayCasAccountError = false;
                CurrentViewState.CurrentState = ViewState.State.Error;
                return;
            }
            
            // This order is needed. The analytics parameters read SundryInvoiceNumber and
            // TotalDueAmount, which must be filled first, and content is shown last so the view
            // sees complete data.
            UpdateInvoiceDetailsInfo();
            LogApiCallCompleteAction();
            CurrentViewState.CurrentState = ViewState.State.Content;
        }

        /// <summary>
        /// Clears the old vehicle list, then replaces it with a new one built from the breakdown.
        /// </summary>
        private void UpdateInvoiceDetailsInfo()
        {
            InvoiceVehicles.Clear();

            SundryInvoiceNumber = _invoiceBreakdown.InvoiceNumber;
            SundryInvoiceNumberTitle = string.Format(AppResources.SundryInvoiceNumber, _invoiceBreakdown.InvoiceNumber);
            TotalDueAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(_invoiceBreakdown.UnpaidAmount);
            TotalInvoiceAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(_invoiceBreakdown.GrossAmount);
            TotalPriceAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(_invoiceBreakdown.NetAmount);
            TotalVatAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(_invoiceBreakdown.VatAmount);
            IssueDate = _invoiceBreakdown.InvoiceDate.ToString(DateFormat);
            DueDate = _invoiceBreakdown.PaymentDueDate.ToString(DateFormat);
            // Puts the already formatted due amount into the localized pay title.
            PayButtonTitle = String.Format(AppResources.PaySundryInvoiceButtonTitle, TotalDueAmount);
            ShouldDisplayPaymentButton = _invoiceBreakdown.PaymentStatusRaw != PaidStatus;
            // Groups line items by registration in order of first appearance. For example, items
            // with registrations A, A, B give vehicle A with two items and vehicle B with one.
            // Each vehicle's description comes from its first item. If the breakdown's line item
            // list is null, InvoiceVehicles is set to null.
            InvoiceVehicles = _invoiceBreakdown?.LineItems?
                .GroupBy(it => it.RegistrationNumber)
                .Select(group => new SundryVehicleViewModel
                {
                    Vrm = group.Key,
                    PrimaryVehicleDescription = group.First().PrimaryVehicleDescription,
                    ShouldDisplayTotalVat = ShouldDisplayTotalVat,
                    LineItems = group.Select(item => new ItemDescriptionViewModel
                    {
                        Name = item.Name,
                        NetAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(item.NetAmount),
                        VatAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(item.VatAmount),
                        VatPercentage = $"{item.VatPercent}%",
                        GrossAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(item.GrossAmount),
                        DisplayedValue = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(item.GrossAmount)
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Flips the shared VAT flag and the header title, then pushes the flag to each vehicle.
        /// Each line item's displayed value becomes its gross amount or its VAT percentage string,
        /// and DisplayedValue notifies per item.
        /// </summary>
        [RelayCommand]
        private void OnVatButtonTapped()
        {
            ShouldDisplayTotalVat = !ShouldDisplayTotalVat;

            if (ShouldDisplayTotalVat) VatSwitchButtonTitle = AppResources.TotalVatIncludedHeaderTitle;
            else VatSwitchButtonTitle = AppResources.SundryInvoicesVatRate;

            foreach (var invoice in InvoiceVehicles)
            {
                invoice.ShouldDisplayTotalVat = ShouldDisplayTotalVat;
                foreach (var lineItem in invoice.LineItems)
                {
                    lineItem.DisplayedValue = ShouldDisplayTotalVat ? lineItem.GrossAmount : lineItem.VatPercentage;
                }
            }
            // The same list instance was changed in place, so the change is raised by hand for the
            // list property.
            OnPropertyChanged(nameof(InvoiceVehicles));
        }

        /// <summary>
        /// For an account error the primary button opens contact-us. Otherwise it retries the same
        /// fetch, which goes through the loading state again.
        /// </summary>
        [RelayCommand]
        private async Task OnErrorPrimaryButtonTapped()
        {
            if (ShouldDisplayCasAccountError)
            {
                _urlOpener.OpenUrl(_appConfiguration.ContactUsLink);
            }
            else
            {
                await FetchInvoiceDetailsAsync();
            }
        }

        [RelayCommand]
        private void OnErrorSecondaryButtonTapped()
        {
            _urlOpener.OpenUrl(_appConfiguration.ContactUsLink);
        }

        /// <summary>
        /// Logs with the current invoice details, then navigates using the payment link from the
        /// input rather than from the fetched breakdown.
        /// </summary>
        [RelayCommand]
        private void OnPayButtonTapped()
        {
            LogPayInvoiceTappedAction();
            var input = new PaymentViewModel.PaymentInput
            {
                OpenBankingPaymentUrl = _input.PaymentLink,
                PaymentOpenedLocation = PaymentViewModel.PaymentOpenedLocation.Sundry
            };
            NavigationService?.NavigateToPayment(input);
        }
        #endregion

        /// <summary>
        /// Plain data carrier filled by whoever opens the screen. Nothing in this class checks its
        /// values for null.
        /// </summary>
        public class Input
        {
            public string InvoiceId { get; set; }

            public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVm { get; set; }

            public string PaymentStatus { get; set; }

            public string PaymentLink { get; set; }

            public List<string> ChargeReasons { get; set; }

            public List<string> VrmList { get; set; }
        }

        public partial class SundryVehicleViewModel : ObservableObject
        {
            #region UI Properties

            public string AssociatedVehiclesLabel => AppResources.AssociatedVehiclesLabel;

            public string ItemDescriptionLabel => AppResources.ItemDescriptionHeaderTitle;

            /// <summary>
            /// Follows the vehicle's own flag, which OnVatButtonTapped keeps in step with the
            /// screen's flag.
            /// </summary>
            public string VatHeaderTitle => !ShouldDisplayTotalVat
                                                ? AppResources.SundryInvoicesVatRate
                                                : AppResources.TotalVatIncludedHeaderTitle;

            public string Vrm { get; set; }

            public string PrimaryVehicleDescription { get; set; }

            public List<ItemDescriptionViewModel> LineItems { get; set; }

            [ObservableProperty]
            private bool _shouldDisplayTotalVat;
            #endregion
        }

        /// <summary>
        /// DisplayedValue is the only notifying member here, because it is the only one rewritten
        /// after creation.
        /// </summary>
        public class ItemDescriptionViewModel : ObservableObject
        {
            public string Name { get; set; }

            public string NetAmount { get; set; }

            public string VatAmount { get; set; }

            public string VatPercentage { get; set; }

            public string GrossAmount { get; set; }

            private string _displayedValue;
            public string DisplayedValue
            {
                get => _displayedValue;
                set => SetProperty(ref _displayedValue, value);
            }
        }

        /// <summary>
        /// Lets the screen start the payment flow without depending on a concrete navigation layer.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToPayment(PaymentViewModel.PaymentInput paymentInput);
        }
    }
}
