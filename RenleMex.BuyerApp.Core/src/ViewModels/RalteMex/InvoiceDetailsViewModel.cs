/*
 * Presents one invoice for a purchased vehicle and decides what its single action button does. The
 * constructor turns invoice amounts and the date into read-only display strings.
 * SetInitialPaymentButtonState then picks the button text and action, and
 * ConfigureTransportMethods may add a delivery/collection choice whose selection swaps that
 * action. PayCommand runs whichever action is stored in _payButtonAction, either PayByCard or
 * BookDelivery. Each of those logs an analytics event and then asks the host-supplied
 * NavigationService to move on. The eligibility, order-reference and payment-link checks shared by
 * these steps all read the Input passed to the constructor.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public class InvoiceDetailsViewModel : ViewModelBase
{
    /// <summary>
    /// Screen and action names plus property keys sent with the analytics events below; renaming
    /// them changes the names the logger records.
    /// </summary>
    private const string InvoiceDetailsScreenName = "DeliveryInvoiceDetails";
    private const string PayByCardActionName = "InvoicePayByCard";
    private const string BookDeliveryActionName = "InvoiceBookDelivery";
    private const string SaleCodeKey = "SaleCode";
    private const string LotNumberKey = "LotNumber";
    private const string VrmKey = "VRM";
    private const string VehicleTypeKey = "vehicle-type";
    private const string OutstandingBalance = "OutstandingBalance";
    private const string TransportMethod = "TransportMethod";
    private const string EligibleForDelivery = "EligibleForDelivery";
    private const string OutstandingBalanceFlag = "OutstandingBalanceFlag";
    /// <summary>
    /// Zero-padded day, then month, then four-digit year, so day 5 of month 3 starts with 05/03/;
    /// it is formatted with the invariant culture so device locale cannot alter it.
    /// </summary>
    private const string DateFormat = "dd/MM/yyyy";

    private readonly IAppConfiguration _appConfiguration;
    private readonly Analytics.IAnalyticsLogger _analyticsLogger;

    /// <summary>
    /// Payment URL taken from the invoice; a null or empty value makes HasPaymentLink false, which
    /// changes the button text, whether the command is enabled and whether delivery methods show.
    /// </summary>
    private string _openBankingLink;
    private string _lotNumber;
    private string _saleCode;
    private string _payButtonText;
    /// <summary>
    /// Action run by PayCommand; SetInitialPaymentButtonState and the delivery/collection callbacks
    /// reassign it, so the button follows whichever of them ran last.
    /// </summary>
    private Action _payButtonAction;
    private InvoiceDeliveryMethodViewModel _selectedDeliveryMethod;
    /// <summary>
    /// Kept so the computed visibility and eligibility properties can read DeliveryStatus,
    /// InvoiceType and the location flag after construction.
    /// </summary>
    private Input _input;
    /// <summary>
    /// Records the screen view; the outstanding balance is the already formatted string, and the
    /// balance flag is logged as the fixed value is-payable whatever the amount.
    /// </summary>
    private void LogInvoiceDetailsViewWillAppear()
    {
        var hasCost = "is-payable";
        var deliveryStatus = IsEligibleForDelivery ? "is-eligible-for-delivery" : "is-not-eligible-for-delivery";

        var properties = new Dictionary<string, string>
        {
            [SaleCodeKey] = _saleCode,
            [LotNumberKey] = _lotNumber,
            [VrmKey] = RegistrationNumber,
            [VehicleTypeKey] = VehicleType,
            [OutstandingBalance] = InvoiceOutstandingBalanceValue,
            [OutstandingBalanceFlag] = hasCost,
            [EligibleForDelivery] = deliveryStatus,
        };

        _analyticsLogger.LogState(InvoiceDetailsScreenName, properties);
    }

    private void LogPayByCardAction()
    {
        // Delivery is recorded only when a delivery status exists and already has an order
        // reference; a null status or no reference logs Collection.
        var transportMethod = _input.DeliveryStatus != null && _input.DeliveryStatus.IsOrderReferenceAdded ? "Delivery" : "Collection";
        var properties = new Dictionary<string, string>
        {
            [SaleCodeKey] = _saleCode,
            [LotNumberKey] = _lotNumber,
            [VrmKey] = RegistrationNumber,
            [VehicleTypeKey] = VehicleType,
            [OutstandingBalance] = InvoiceOutstandingBalanceValue,
            [TransportMethod] = transportMethod,
        };

        _analyticsLogger.LogAction(PayByCardActionName, properties);
    }

    private void LogBookDeliveryAction()
    {
        // Booking delivery logs Delivery as the transport method in every case.
        var transportMethod = "Delivery";
        var properties = new Dictionary<string, string>
        {
            [SaleCodeKey] = _saleCode,
            [LotNumberKey] = _lotNumber,
            [VrmKey] = RegistrationNumber,
            [VehicleTypeKey] = VehicleType,
            [OutstandingBalance] = InvoiceOutstandingBalanceValue,
            [TransportMethod] = transportMethod,
        };

        _analyticsLogger.LogAction(BookDeliveryActionName, properties);
    }
    /// <summary>
    /// Caller-supplied data for the screen; Invoice must be non-null because the constructor
    /// dereferences it, while a null DeliveryStatus simply counts as not eligible for delivery.
    /// </summary>
    public class Input
    {
        public Invoice Invoice { get; set; }
        public InvoiceType InvoiceType { get; set; }
        public string InvoiceTypeRaw { get; set; }
        public string Vrm { get; set; }
        public string VehicleType { get; set; }
        public string LotNumber { get; set; }
        public string SaleCode { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public string SaleResultItemIdentifier { get; set; }
        public string Location { get; set; }
        public DateTime SaleDate { get; set; }
        public bool IsCentralOffsiteLocation { get; set; }
    }

    /// <summary>
    /// Implemented by the hosting view and assigned through NavigationService after construction;
    /// while it is null, Back does nothing and the pay actions only log.
    /// </summary>
    public interface INavigationService
    {
        void Dismiss();
        void NavigateToPayment(PaymentViewModel.PaymentInput paymentInput);
        void NavigateToBookDelivery(BookDeliveryViewModel.BookDeliveryInput bookDeliveryInput);
    }

    public ObservableCollection<InvoiceDeliveryMethodViewModel>  DeliveryMethods { get; } = new ();
    
    /// <summary>
    /// Order matters: every value read by the eligibility checks is set before
    /// SetInitialPaymentButtonState, and that runs before ConfigureTransportMethods so a delivery
    /// selection made there can override the initial button.
    /// </summary>
    public InvoiceDetailsViewModel(Input input, IAppConfiguration appConfiguration, Analytics.IAnalyticsLogger analyticsLogger)
    {
        _input = input;
        _appConfiguration = appConfiguration;
        _analyticsLogger = analyticsLogger;
        RegistrationNumber = input.Vrm;
        VehicleType = input.VehicleType;

        var invoice = input.Invoice;
        InvoiceTypeVM = input.InvoiceType.GetInvoiceTypeViewModel();
        InvoiceTypeText = input.InvoiceType.GetFormattedName();
        PaymentInformationText = input.InvoiceType.GetPaymentInformation();
        PaymentInformationHasLink = input.InvoiceType == InvoiceType.Failed;
        InvoiceNumberValue = invoice.InvoiceNumber;
        InvoiceDateValue = invoice.InvoiceDate.ToString(DateFormat, CultureInfo.InvariantCulture);
        // Net, VAT, gross and unpaid amounts are formatted once here and do not follow later
        // changes to the invoice.
        InvoicePriceValue = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(invoice.NetAmount);
        InvoiceVatPriceValue = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(invoice.VatAmount);
        InvoiceTotalPriceValue = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(invoice.GrossAmount);
        InvoiceOutstandingBalanceValue = MoneyAmountFormatter.FormatMoneyAmountWithDecimals(invoice.UnpaidAmount);
        _openBankingLink = invoice.OpenBankingPaymentLink;
        _lotNumber = input.LotNumber;
        _saleCode = input.SaleCode;
        BackCommand = new RelayCommand(BackPressed);
        // Whether Pay is enabled comes from CanExecutePayCommand and is re-queried when a delivery
        // method callback raises CanExecuteChanged.
        PayCommand = new RelayCommand(PayPressed, CanExecutePayCommand);

        SetInitialPaymentButtonState();
        ConfigureTransportMethods();
    }

    #region Invoice
    
    public string Title => AppResources.InvoiceDetailsTitle;
    public string PaymentInformationText { get; }
    public bool HasPaymentInformation => !string.IsNullOrEmpty(PaymentInformationText);
    public bool PaymentInformationHasLink { get; }
    public string PaymentInformationLinkPlaceholder => AppResources.PaymentFailedInformationLinkPlaceholderText;
    public string PaymentInformationLinkValue => _appConfiguration.AuctionViewSupportUrl;
    public InvoiceType InvoiceType { get; }
    public string InvoiceNumberLabel => AppResources.InvoiceNumberText;
    public string InvoiceNumberValue { get; }
    public string InvoiceDateLabel => AppResources.InvoiceDateText;
    public string InvoiceDateValue { get; }
    public string InvoiceSaleInformationLabel => AppResources.InvoiceSaleInformationText;
    public string InvoiceSaleInformationValue => string.Format(AppResources.InvoiceSaleInformationValueFormat, RegistrationNumber);
    public string InvoicePriceLabel => AppResources.InvoicePriceText;
    public string InvoiceVatPriceLabel => AppResources.InvoiceVatPriceText;
    public string InvoiceTotalPriceLabel => AppResources.InvoiceTotalPriceText;
    public string NotEligibleForDeliveryText => AppResources.NotEligibleForDeliveryText;
    public string NotEligibleForDeliveryPhoneNumber => AppResources.NotEligibleForDeliveryPhoneNumber;
    public string InvoicePriceValue { get; }
    public string InvoiceVatPriceValue { get; }
    public string InvoiceTotalPriceValue { get; }
    public string InvoiceOutstandingBalanceLabel => AppResources.InvoiceOutstandingBalance;
    public string InvoiceOutstandingBalanceValue { get; }

    /// <summary>
    /// Collection guidance also shows when nothing is selected, because a null selection compares
    /// unequal to Delivery.
    /// </summary>
    public string InvoiceTransportMethodGuidanceText => SelectedDeliveryMethod?.InvoiceDeliveryMethodType == InvoiceDeliveryMethodType.Delivery ? AppResources.InvoiceDetailsDeliveryGuidanceText : AppResources.InvoiceDetailsCollectionGuidanceText;
    
    public string BackButtonText => AppResources.Back;

    public string PayButtonText
    {
        get => _payButtonText;
        set => Set(ref _payButtonText, value);
    }

    public string DeliveryAndCollectionLinkPlaceholder => AppResources.InvoiceDeliveryAndCollectionLinkPlaceholderText;
    public string DeliveryAndCollectionLinkValue => _appConfiguration.RalteMexPurchasesLink;
    public string DeliveryAndCollectionEmailPlaceholder => AppResources.InvoiceDeliveryAndCollectionEmailPlaceholder;
    public string DeliveryAndCollectionEmailUrl => AppResources.InvoiceDeliveryAndCollectionEmailUrl;
    public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVM { get; }
    public string InvoiceTypeText { get; }
    
    public RelayCommand BackCommand { get; }
    public RelayCommand PayCommand { get; }
    public INavigationService NavigationService { get; set; }

    public bool ShouldDisplayPayButton => (_input.InvoiceType.AllowsPayment() && IsEligibleForDelivery && _input.DeliveryStatus?.IsOrderReferenceAdded == false) || _input.InvoiceType.AllowsPayment();

    /// <summary>
    /// All of these must hold: the type is Unpaid or Failed, a delivery status exists, the lot is
    /// eligible, no order reference is added yet and an open banking link is present. For example,
    /// an Unpaid invoice at a central offsite location fails the eligibility check and hides the
    /// choice.
    /// </summary>
    public bool ShouldDisplayDeliveryMethods => (InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid ||
                                                 InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Failed) &&
                                                _input.DeliveryStatus != null && IsEligibleForDelivery && _input.DeliveryStatus.IsOrderReferenceAdded == false && HasPaymentLink;

    public string DeliveryMethodsLabelText => AppResources.InvoiceDeliveryMethodsSectionLabel;

    public InvoiceDeliveryMethodViewModel SelectedDeliveryMethod
    {
        get => _selectedDeliveryMethod;
        // Null assignments are ignored, so a selection is never cleared. A new value deselects the
        // previous entry, marks itself selected and runs its OnSelected. The guidance text is then
        // refreshed because it depends on the selection.
        set
        {
            if (value == null)
                return;

            if (_selectedDeliveryMethod != null)
            {
                _selectedDeliveryMethod.IsSelected = false;
            }

            _selectedDeliveryMethod = value;

            if (_selectedDeliveryMethod != null)
            {
                _selectedDeliveryMethod.IsSelected = true;
                _selectedDeliveryMethod.OnSelected();
            }

            RaisePropertyChanged(nameof(InvoiceTransportMethodGuidanceText));
        }
    }

    /// <summary>
    /// Shown for unpaid, ineligible lots whose delivery status exists without an order reference; a
    /// null status makes the comparison false and hides the message.
    /// </summary>
    public bool ShouldDisplayNotEligibleForDeliveryMessage => 
        !IsEligibleForDelivery 
            && InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid
            && _input.DeliveryStatus?.IsOrderReferenceAdded == false;

    #endregion

    private bool HasPaymentLink => !string.IsNullOrEmpty(_openBankingLink);
    private string RegistrationNumber { get; }
    private string VehicleType { get; }

    /// <summary>
    /// False when there is no delivery status or the lot is at a central offsite location, even if
    /// the status reports eligible; a true result therefore also guarantees DeliveryStatus is
    /// non-null.
    /// </summary>
    private bool IsEligibleForDelivery => (_input.DeliveryStatus?.IsEligible ?? false) && !_input.IsCentralOffsiteLocation;

    #region Lifecycle
    /// <summary>
    /// Call each time the view appears; it only logs the screen view.
    /// </summary>
    public void ViewWillAppear()
    {
        LogInvoiceDetailsViewWillAppear();
    }
    private void BackPressed() =>
        NavigationService?.Dismiss();

    private void PayPressed()
    {
        _payButtonAction?.Invoke();
    }

    /// <summary>
    /// Branches are checked in order and the first match wins. With delivery methods shown, the
    /// button starts as pay by card. Otherwise an eligible lot without an order reference books
    /// delivery, and the DeliveryStatus access there is reached only when IsEligibleForDelivery has
    /// proved it non-null. Otherwise an unpaid invoice with a link pays by card. In the remaining
    /// case the action is still PayByCard, but without a link the disabled title shows and
    /// CanExecutePayCommand returns false.
    /// </summary>
    private void SetInitialPaymentButtonState()
    {
        if(ShouldDisplayDeliveryMethods)
        {
            PayButtonText = AppResources.PayButtonTitle;
            _payButtonAction = PayByCard;
        }
        else if(IsEligibleForDelivery && _input.DeliveryStatus.IsOrderReferenceAdded == false)
        {
            PayButtonText = AppResources.InvoiceBookDeliveryButtonTitle;
            _payButtonAction = BookDelivery;
        }
        else if(InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid && HasPaymentLink)
        {
            PayButtonText = AppResources.PayButtonTitle;
            _payButtonAction = PayByCard;
        }
        else
        {
            _payButtonAction = PayByCard;
            PayButtonText = HasPaymentLink ? AppResources.PayButtonTitle : AppResources.DisabledPayButtonTitle;
        }
    }

    /// <summary>
    /// Only when the choice is shown, Delivery is added first and Collection second. Index 0 is
    /// then selected through the setter, so Delivery starts selected and its OnSelected runs after
    /// the initial button state was set.
    /// </summary>
    void ConfigureTransportMethods()
    {
        if (ShouldDisplayDeliveryMethods)
        {
            DeliveryMethods.Add(InvoiceDeliveryMethodViewModel.Delivery(OnDeliveryOptionSelected));
            DeliveryMethods.Add(InvoiceDeliveryMethodViewModel.Collection(OnCollectionOptionSelected));
            SelectedDeliveryMethod = DeliveryMethods[0];
        }

    }

    /// <summary>
    /// With the choice shown, any selection enables Pay. Without it, Pay is enabled for an eligible
    /// lot lacking an order reference or whenever a payment link exists. The DeliveryStatus access
    /// again relies on IsEligibleForDelivery implying a non-null status.
    /// </summary>
    private bool CanExecutePayCommand() 
    {
        if(ShouldDisplayDeliveryMethods)
        {
            return SelectedDeliveryMethod != null;
        }

        return (IsEligibleForDelivery && _input.DeliveryStatus.IsOrderReferenceAdded == false) || HasPaymentLink;
    }

    /// <summary>
    /// Callback wired to the Collection entry: it switches the button to pay by card and re-queries
    /// whether the command is enabled.
    /// </summary>
    private void OnCollectionOptionSelected()
    {
        PayButtonText = AppResources.PayButtonTitle;
        _payButtonAction = PayByCard;
        PayCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Callback wired to the Delivery entry: it switches the button to booking delivery and
    /// re-queries whether the command is enabled.
    /// </summary>
    private void OnDeliveryOptionSelected()
    {
        PayButtonText = AppResources.InvoiceBookDeliveryButtonTitle;
        _payButtonAction = BookDelivery;
        PayCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Logs first, so the event is recorded even when no NavigationService is set; the payment
    /// screen receives the invoice's open banking URL.
    /// </summary>
    private void PayByCard()
    {
        LogPayByCardAction();
        var input = new PaymentViewModel.PaymentInput
        {
            OpenBankingPaymentUrl = _openBankingLink,
            PaymentOpenedLocation = PaymentViewModel.PaymentOpenedLocation.Purchases
        };
        NavigationService?.NavigateToPayment(input);
    }

    /// <summary>
    /// Builds the booking input from the constructor Input and the formatted balance, so
    /// OutstandingBalance is a display string, not a number. It then logs and navigates.
    /// </summary>
    private void BookDelivery()
    {
        var input = new BookDeliveryViewModel.BookDeliveryInput
        {
            SaleCode = _saleCode,
            RegistrationNumber = RegistrationNumber,
            VehicleType = _input.VehicleType,
            SaleResultItemIdentifier = _input.SaleResultItemIdentifier,
            Location = _input.Location,
            OutstandingBalance = InvoiceOutstandingBalanceValue,
            SaleDate = _input.SaleDate
        };

        LogBookDeliveryAction();

        NavigationService?.NavigateToBookDelivery(input);
    }

    #endregion
}
