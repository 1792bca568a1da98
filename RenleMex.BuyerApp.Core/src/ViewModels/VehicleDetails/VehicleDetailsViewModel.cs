/*
 * Holds the analytics logging helpers and the bid-related display properties of the vehicle
 * details view model. Logging helpers build string dictionaries and pass them to the analytics
 * logger. Their data comes either from the navigation input, which is usable before the lot loads,
 * or from the InventoryDetails property, which needs the loaded lot. Display properties derive
 * labels, warnings and flags from the cached bidding info, mostly through null-conditional access,
 * so before bidding info arrives they fall back to empty text, upgrade prompts or false flags.
 * Helpers that read InventoryDetails unguarded must only run after inventory details are loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    /// <summary>
    /// View model for vehicle details view.
    /// </summary>
    public partial class VehicleDetailsViewModel : ViewModelBase, ISafeDisposable,
        BidConfirmationViewModel.IBidConfirmationListener,
        OpenInvoiceViewModel.IViewInvoiceViewModelListener,
        EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener,
        BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        private const int CurrencyMultiplier = 100;

        private readonly IBiddingService _biddingService;

        private IInventoryDetailsService _inventoryDetailsService;
        private ITrackingService _trackingService;
        private IVehicleNoteService _notesService;
        private IAnalyticsLogger _analyticsLogger;
        private IAppConfiguration _appConfiguration;

        /// <summary>
        /// Navigation input; CreateVehicleDetailsParameters reads it directly, so the base
        /// analytics parameters do not depend on InventoryDetails being loaded.
        /// </summary>
        private VehicleDetailsViewInput _input;
        private InventoryDetails _inventoryDetails;

        private CancellationTokenSource _cancellationTokenSource;

        private bool _shouldDisplaySuspendedBidBanner;
        private bool _shouldDisplayProxyBiddingSection;
        private bool _shouldDisplayBNBNSection;

        private int _currentlyVisibleImage;
        private VehicleTrackingState _vehicleTrackingState;
        private bool _trackUntrackRequestInProgress;
        private string _trackUntrackButtonTitle;
        private ProxyBiddingInfo _proxyBiddingInfo;
        private BiddingInfoViewModel _biddingInfoViewModel;
        private ITermsAndConditionsNeedAcceptingListener _termsAndConditionsNeedAcceptingListener;
        private string _proxyBiddingBidWarningText;
        private ProxyBid _currentlyConfirmingProxyBid;
        private bool _shouldEnableBidControls;
        private bool _shouldEnablePlacingProxyBid;
        private bool _hasPlacedProxyBid;
        private bool _hasPurchasedWithBuyNow;
        private string _errorStateMessage;
        private IDispatcher _dispatcher;
        private bool _shouldDisplayRetryMessageOnErrorState;
        private bool _shouldDisplayVehicleNotFoundError;
        private BiddingInfo _biddingInfo;
        private string _buyingOptionsBidWarningText;
        private bool _shouldDisplayNoDeclarations;
        private bool _shouldDisplayNoEquipment;
        private bool _shouldDisplayNoAdvisoryItems;
        private const int NumberOfImagesToPrefetch = 9;

        private string _noteText;
        private string _saleSection;
        private string _vehicleLocation;
        /// <summary>
        /// Pattern for two-digit day, two-digit month and four-digit year separated by slashes.
        /// </summary>
        private const string DateFormat = "dd/MM/yyyy";

        /// <summary>
        /// Selects the screen name for both the LogState call on appearing and the screen_name
        /// field of the Lot_Close event, so post-sale views are reported separately.
        /// </summary>
        private string ScreenName => IsVdpPostSale ? "Lot_details_post_sale" : "Lot_details";
        public BidInputViewModel BuyingOptionsBidInputViewModel { get; }

        /// <summary>
        /// Sorts the viewed images in natural order and joins them with commas, for example 3, 0
        /// and 1 become "0,1,3"; nothing viewed gives an empty string.
        /// </summary>
        private string ViewedImagesValue =>
            string.Join(",", _viewedImages.OrderBy(x => x));

        private void LogLotViewAction() =>
            _analyticsLogger.LogAction("LotView", CreateVehicleDetailsParameters());

        private void LogInventoryDetailsCompleteAction()
        {
            // The base dictionary already holds VRM, vehicle-type, SaleCode, LotNumber and
            // lot-view-source; Dictionary.Add throws on a repeated key, so keys added below must
            // stay distinct from these.
            var parameters = CreateVehicleDetailsParameters();
            // Empty when no bidding info is cached yet, leaving the price slot of the products
            // string blank.
            var currencyAmount = _biddingInfo?.BuyNowPrice.ToString() ?? string.Empty;
            // Semicolon-separated product entry with pipe-separated evar pairs; reads SaleDetails,
            // LotDetails and VehicleDetails unguarded, so inventory details must be loaded before
            // this runs.
            var products = $";{_input.RegistrationNumber};1;{currencyAmount};;evar123={_input.RegistrationNumber}|evar124={InventoryDetails.SaleDetails.SaleCode}|evar125={InventoryDetails.LotDetails.LotNumber}|evar126={InventoryDetails.VehicleDetails.Make}|evar127={InventoryDetails.VehicleDetails.Model}|evar128={InventoryDetails.VehicleDetails.InventoryData.InventoryId}";

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());
            parameters.Add("HpiSpecFlag", ShouldDisplayHpiSection ? "hpi-available" : "hpi-is-not-available");
            // The null-conditional passes a null grade to the extension when AdditionalInformation
            // is absent rather than dereferencing it.
            parameters.Add("batteryGrade", (InventoryDetails.VehicleDetails.AdditionalInformation?.EVBatteryGrade).GetBatteryGradeAnalyticsValue());
            parameters.Add("&&events", "prodView,event997");
            // Lower-cases the whole string, evar names and registration included.
            parameters.Add("&&products", products.ToLower());

            // HPI figures are added only when HPI data exists. Invariant culture keeps a dot
            // separator whatever the device locale, for example a rating of 3.46 becomes "3.5" and
            // a price of 12500 becomes "12500.00".
            if (InventoryDetails.Hpi != null)
            {
                parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            _analyticsLogger.LogAction("Api_Call_Complete", parameters);
        }
        private void LogBiddingUpgrade() =>
            _analyticsLogger.LogAction("Bidding_Upgrade", null);

        private void LogViewWillAppear() =>
            _analyticsLogger.LogState(ScreenName, GetVehicleDetailsWithFacetsParameters());

        private void LogSuspendedViewBid() =>
            _analyticsLogger.LogAction("suspended_proxy_bid_view", null);

        private void LogAllPricesTappedAction() =>
            _analyticsLogger.LogAction("Guide_pricing", CreateVehicleDetailsParameters());
        private void LogConditionReportTappedAction() 
        {
            var parameters = CreateVehicleDetailsParameters();

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());
            _analyticsLogger.LogAction("Cond_report", parameters);
        }

        private void LogAiImagesReportTappedAction() =>
            _analyticsLogger.LogAction("Ai_images_report", CreateVehicleDetailsParameters());

        private void LogMechanicalReportTappedAction()
        {
            var parameters = CreateVehicleDetailsParameters();

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());

            _analyticsLogger.LogAction("Mech_report", parameters);
        }

        private void LogBatteryReportTappedAction()
        {
            var parameters = CreateVehicleDetailsParameters();

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());
            // Reads EVBatteryGrade without a null guard, so AdditionalInformation must be present
            // whenever the battery report can be tapped.
            parameters.Add("batteryGrade", InventoryDetails.VehicleDetails.AdditionalInformation.EVBatteryGrade.GetBatteryGradeAnalyticsValue());
            parameters.Add("e_category", "button");
            parameters.Add("e_action", "open");

            _analyticsLogger.LogAction("ev_battery_overlay", parameters);
        }

        private void LogHpiSpecCheckTappedAction()
        {
            var parameters = CreateVehicleDetailsParameters();

            parameters.Add("HpiSpecFlag", "hpi-available");
            parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
            parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
            parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
            parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());
            _analyticsLogger.LogAction("Hpi_spec_check", parameters);
        }

        /// <summary>
        /// Takes the details as an argument instead of reading the property, so the caller decides
        /// which loaded details are reported.
        /// </summary>
        private void LogEnterSale(InventoryDetails inventoryDetails) =>
            _analyticsLogger.LogAction("Enter_Sale", new Dictionary<string, string>
            {
                ["peepSaleID"] = inventoryDetails.SaleDetails.SaleCode,
                ["lolSaleID"] = inventoryDetails.SaleDetails.LolSaleCode,
                ["lotID"] = inventoryDetails.LotDetails.LotNumber,
                ["VRM"] = inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(),
                ["vehicle-type"] = inventoryDetails.VehicleDetails.VehicleType,
                ["lot-view-source"] = GetLotViewSourceValue(),
            });
        private void LogViewInvoiceTappedAction()
        {
            // Short-circuits so Input.Invoice is only read when the invoice type allows payment;
            // the label then reads as a pay action only if an open banking link also exists.
            var payOpenInvoice = Input.InvoiceType.AllowsPayment() && Input.Invoice.OpenBankingPaymentLink != null;

            var parameters = CreateVehicleDetailsParameters();
            parameters.Add("InvoiceStatus", Input.InvoiceTypeRaw);
            parameters.Add("Label", payOpenInvoice
                ? AppResources.PayInvoiceButtonTitle
                : AppResources.ViewInvoice);
            _analyticsLogger.LogAction("Invoice_Modal_Opened", parameters);
        }

        private void LogTrackAction()
        {
            var parameters = CreateVehicleDetailsParameters();
            // Guards InventoryDetails with null checks so tracking can be logged before the lot
            // finishes loading; the HPI flag then reports not available.
            var hpiAccessible = InventoryDetails?.Hpi != null
                    ? "hpi-available"
                    : "hpi-is-not-available";

            parameters.Add("HpiSpecFlag", hpiAccessible);

            if (InventoryDetails != null && InventoryDetails.Hpi != null)
            {
                parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());

            _analyticsLogger.LogAction("Track", parameters);
        }

        private void LogUntrackAction()
        {
            var parameters = CreateVehicleDetailsParameters();
            // Same guarding as the track event, so untracking can also be logged before inventory
            // details load.
            var hpiAccessible = InventoryDetails?.Hpi != null
                    ? "hpi-available"
                    : "hpi-is-not-available";

            parameters.Add("HpiSpecFlag", hpiAccessible);

            if (InventoryDetails != null && InventoryDetails.Hpi != null)
            {
                parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());

            _analyticsLogger.LogAction("Untrack", parameters);
        }

        private void LogProxyBidTapped() =>
            _analyticsLogger.LogAction("Proxy_Bid", CreateProxyBidParameters());

        private void LogOpeningDeleteProxyBidAction() =>
            _analyticsLogger.LogAction("delete_proxy_bid_open", CreateLotDetailsParameters());

        private void LogConfirmingDeleteProxyBidAction() =>
            _analyticsLogger.LogAction("delete_proxy_bid_confirm", CreateLotDetailsParameters());

        /// <summary>
        /// A code of -1 and a null message are the defaults when the failure has no HTTP response.
        /// </summary>
        private void LogError(string step, string failureReason, int httpErrorCode = -1, string errorMessage = null) =>
            _analyticsLogger.LogError(step, failureReason, httpErrorCode, errorMessage);

        private void LogRetryAction() =>
            _analyticsLogger.LogAction("retry", null);

        private void LogProxyBidConfirmationSuccess()
        {
            var parameters = CreateProxyBidParameters();
            // Unlike the track events, InventoryDetails is dereferenced here without a null check,
            // so this only runs once the lot is loaded.
            var hpiAccessible = InventoryDetails.Hpi != null
                ? "hpi-available"
                : "hpi-is-not-available";

            parameters.Add("HpiSpecFlag", hpiAccessible);

            if (InventoryDetails.Hpi != null)
            {
                parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            // Added after the HPI keys; every key here differs from those of
            // CreateProxyBidParameters, which Dictionary.Add requires.
            parameters.Add("MechReportCombo", GetMechReportAnalyticsValue());

            _analyticsLogger.LogAction("Proxy_Bid_Confirmation", parameters);
        }

        private void LogBidNowTapped() =>
            _analyticsLogger.LogAction("Bid_Now", CreateBidNowParameters());

        private void LogBidNowConfirmationSuccess()
        {
            var parameters = CreateBidNowParameters();
            // Requires loaded inventory details, like the proxy confirmation event; no
            // MechReportCombo is added for bid now.
            var hpiAccessible = InventoryDetails.Hpi != null
                ? "hpi-available"
                : "hpi-is-not-available";

            parameters.Add("HpiSpecFlag", hpiAccessible);

            if (InventoryDetails.Hpi != null)
            {
                parameters.Add("HpiSpecRating", InventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                parameters.Add("HpiVehicleBasePrice", InventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiOptionalEquipmentPrice", InventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                parameters.Add("HpiTotalVehiclePrice", InventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            _analyticsLogger.LogAction("Bid_Now_Confirmation", parameters);
        }

        private void LogVehicleDetailsClosed() =>
            _analyticsLogger.LogAction("Lot_Close", new Dictionary<string, string>
            {
                ["image_engagement"] = "image-viewed|in-page|" + ViewedImagesValue,
                ["VRM"] = Input.RegistrationNumber,
                ["screen_name"] = ScreenName,
                ["lot-view-source"] = GetLotViewSourceValue(),
            });

        private string GetLotViewSourceValue() =>
            Input.AnalyticsLotSource ?? _analyticsLogger.PreviousState;

        /// <summary>
        /// bid_price is the formatted money amount of the buying-options bid, whereas the proxy
        /// dictionary uses the raw amount's ToString; this dictionary also carries no
        /// lot-view-source.
        /// </summary>
        private Dictionary<string, string> CreateBidNowParameters() =>
            new Dictionary<string, string>
            {
                ["saleID_current"] = InventoryDetails.SaleDetails.SaleCode,
                ["lotID_current"] = InventoryDetails.LotDetails.LotNumber,
                ["VRM_current"] = InventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(),
                ["vehicle-type"] = InventoryDetails.VehicleDetails.VehicleType,
                ["bid_price"] = MoneyAmountFormatter.FormatMoneyAmount(MyMaxBuyingOptionsProxyBidAmount),
            };

        private Dictionary<string, string> CreateProxyBidParameters() =>
            new Dictionary<string, string>
            {
                ["saleID_current"] = InventoryDetails.SaleDetails.SaleCode,
                ["lotID_current"] = InventoryDetails.LotDetails.LotNumber,
                ["VRM_current"] = InventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(),
                ["vehicle-type"] = InventoryDetails.VehicleDetails.VehicleType,
                ["bid_price"] = ProxyBiddingBidInputViewModel.Amount.ToString(),
                ["lot-view-source"] = GetLotViewSourceValue(),
            };
        /// <summary>
        /// Built from InventoryDetails rather than the input, so delete-proxy-bid events need the
        /// lot loaded.
        /// </summary>
        private Dictionary<string, string> CreateLotDetailsParameters() =>
            new Dictionary<string, string>
            {
                ["VRM"] = InventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(),
                ["vehicle-type"] = InventoryDetails.VehicleDetails.VehicleType,
                ["SaleNo"] = InventoryDetails.SaleDetails.SaleCode,
                ["LotNo"] = InventoryDetails.LotDetails.LotNumber,
                ["lot-view-source"] = GetLotViewSourceValue(),
            };

        private Dictionary<string, string> CreateVehicleDetailsParameters() =>
            new Dictionary<string, string>
            {
                ["VRM"] = _input.RegistrationNumber,
                ["vehicle-type"] = _input.VehicleType,
                ["SaleCode"] = _input.SaleCode,
                ["LotNumber"] = _input.LotNumber,
                ["lot-view-source"] = GetLotViewSourceValue(),
            };

        private Dictionary<string, string> GetVehicleDetailsWithFacetsParameters()
        {
            var parameters = CreateVehicleDetailsParameters();

            // All_facets is added only when the input carries facet data, so the key is absent
            // rather than null otherwise.
            if (_input.AnalyticsAllFacets != null)
            {
                parameters.Add("All_facets", _input.AnalyticsAllFacets);
            }

            return parameters;
        }

        /// <summary>
        /// ImageNo is one-based, so index 0 is reported as "1"; index must lie within
        /// ImageViewModels because it is also used to read the image type.
        /// </summary>
        private Dictionary<string, string> CreateImageViewParameters(int index) =>
            new Dictionary<string, string>
            {
                ["ImageNo"] = $"{index + 1}",
                ["VRM"] = _input.RegistrationNumber,
                ["vehicle-type"] = _input.VehicleType,
                ["SaleCode"] = _input.SaleCode,
                ["LotNumber"] = _input.LotNumber,
                ["ImageType"] = ImageViewModels[index].ImageTypeForAnalytics
            };

        public string BuyingOptionsLoadingTitle => AppResources.BiddingInfoLoadingTitle;
        public string BuyingOptionsLoadingMessage => AppResources.BiddingInfoLoadingSubtitle;
        /// <summary>
        /// Shows the vehicle-not-available title when the buying options load found no vehicle,
        /// otherwise the generic bidding info error title.
        /// </summary>
        public string BuyingOptionsErrorTitle => ShouldDisplayVehicleNotFoundErrorForBuyingOptions
            ? AppResources.VehicleNotAvailable
            : AppResources.BiddingInfoErrorTitle;
        public string BuyingOptionsNoContentTitle => AppResources.BiddingInfoNoContentTitle;
        /// <summary>
        /// Both the label and the date consult IsStartDateInTheFuture, so the date text is empty
        /// whenever the label says availability is unknown.
        /// </summary>
        public string BuyingOptionsAvailabilityLabel => IsStartDateInTheFuture()
            ? AppResources.BiddingInfoAvailabilityLabel
            : AppResources.BiddingInfoAvailabilityUnknownLabel;
        public string BuyingOptionsAvailabilityDate => IsStartDateInTheFuture()
            ? FormatAvailabilityDate()
            : string.Empty;
        public string RetryLoadingBuyingOptionsButtonTitle => AppResources.TryAgain;

        /// <summary>
        /// Only bid-now/buy-now vehicles can bid too high, so other sale types get an empty
        /// warning.
        /// </summary>
        public string BidTooHighWarningText => VehicleIsBidNowBuyNow
            ? string.Format(AppResources.BidTooHighWarningText, (_biddingInfo?.BuyNowPrice).FormatMoneyAmount())
            : string.Empty;

        public string BidTooLowWarningText => AppResources.BidTooLowWarningText;
        public string BuyNowSuccessTitle => AppResources.BuyNowSuccessTitle;
        public string BuyNowSuccessPrice => string.Format(AppResources.BuyNowSuccessPrice, _biddingInfo?.GetFormattedBuyNowPrice());
        public string BuyNowSuccessExclFees => AppResources.BuyNowSuccessExclFees;
        public string BuyNowSuccessContentTitle => AppResources.BuyNowSuccessContentTitle;
        public string BuyNowSuccessDetails => AppResources.BuyNowSuccessDetails;
        public string BuyNowSuccessButtonText => AppResources.BuyNowSuccessButtonText;

        public string BuyingOptionsBidWarningText
        {
            get => _buyingOptionsBidWarningText;
            // Raises the dependent flag as well, because
            // ShouldDisplayBuyingOptionsBidWarningMessage is computed from this text and the view
            // would otherwise keep the old visibility.
            private set
            {
                Set(ref _buyingOptionsBidWarningText, value);
                RaisePropertyChanged(nameof(ShouldDisplayBuyingOptionsBidWarningMessage));
            }
        }

        public string BuyingOptionsRecommendedBidAmount =>
            FormatBuyingOptionsRecommendedBidAmount();

        /// <summary>
        /// Fills the warning with the bid increment and the recommended amount; without bidding
        /// info the increment passes through as null to the formatter.
        /// </summary>
        public string BuyingOptionsInvalidBidWarningText =>
            string.Format(AppResources.InvalidBidWarningText,
                (_biddingInfo?.BidIncrement).FormatMoneyAmount(),
                BuyingOptionsRecommendedBidAmount);

        public RelayCommand RetryLoadingBuyingOptionsCommand { get; }
        public RelayCommand BuyNowCommand { get; }
        public RelayCommand BidNowCommand { get; set; }
        public RelayCommand NavigateToPurchasesCommand { get; }
        /// <summary>
        /// After a buy-now purchase, both buying actions are hidden regardless of the sale channel.
        /// </summary>
        public bool HasBuyNow => !HasPurchasedWithBuyNow && (VehicleIsBuyNowOnly || VehicleIsBidNowBuyNow);
        public bool HasBidNow => !HasPurchasedWithBuyNow && (VehicleIsBidNowOnly || VehicleIsBidNowBuyNow);

        public bool ShouldDisplayBuyingOptionsBidWarningMessage =>
            !string.IsNullOrEmpty(BuyingOptionsBidWarningText);

        /// <summary>
        /// Lifted comparisons with a null starting bid yield false, so without bidding info only
        /// the current bid is checked. Example: current bid 500, starting bid 400, entered 450
        /// gives too low because 450 is under 500.
        /// </summary>
        public bool BidIsTooLow => MyMaxBuyingOptionsProxyBidAmount < CurrentBidAmount ||
                                   MyMaxBuyingOptionsProxyBidAmount < _biddingInfo?.StartingBidAmount;

        /// <summary>
        /// Reaching the buy-now price counts as too high, so with a buy-now price of 5000 an entry
        /// of exactly 5000 is rejected.
        /// </summary>
        public bool BidIsTooHigh => VehicleIsBidNowBuyNow &&
                                    MyMaxBuyingOptionsProxyBidAmount >= _biddingInfo?.BuyNowPrice;

        /// <summary>
        /// Invalid only when the amount is off the increment and neither range warning applies, so
        /// one warning shows at a time. Example: increment 50, entry 1025 gives remainder 25, so it
        /// is invalid. Without bidding info the remainder is null, which compares as not equal to
        /// 0.
        /// </summary>
        public bool BuyingOptionsInvalidBid =>
            MyMaxBuyingOptionsProxyBidAmount % _biddingInfo?.BidIncrement != 0 && !BidIsTooLow && !BidIsTooHigh;

        public bool ShouldDisplayVehicleNotFoundErrorForBuyingOptions { get; private set; }
        public string BuyNowLabelText => AppResources.SaleChannelBuyNow;
        public string BidNowLabelText => AppResources.SaleChannelBidNow;

        /// <summary>
        /// UserCanPlaceBid being false or unknown both fall back to the upgrade prompt, so the
        /// button offers an upgrade until rights are confirmed.
        /// </summary>
        public string BuyNowButtonText => _biddingInfo?.UserCanPlaceBid == true
            ? string.Format(AppResources.BuyNowButtonTitle, (_biddingInfo?.BuyNowPrice).FormatMoneyAmount())
            : AppResources.UpgradeAccountButton;

        public string BidNowButtonText => _biddingInfo?.UserCanPlaceBid == true
            ? SetProxyBidButtonText()
            : AppResources.UpgradeAccountButton;

        public string CurrentBidStatus => _biddingInfo?.GetFormattedUserBidStatus();
        /// <summary>
        /// With no bidding info ReserveMet is not true, so the text shows the reserve as not met.
        /// </summary>
        public string CurrentBidReserveStatus => _biddingInfo?.ReserveMet == true
            ? "(" + AppResources.ReserveStatusMet + ")"
            : "(" + AppResources.ReserveStatusNotMet + ")";

        public bool ReserveMet => _biddingInfo?.ReserveMet == true;
        public string FormattedCurrentBidAmount => CurrentBidAmount.FormatMoneyAmount();
        /// <summary>
        /// True only for an explicit false; with no bidding info this stays false even though the
        /// button texts already show the upgrade prompt.
        /// </summary>
        public bool BuyingOptionsUserHasNoBuyingRights => _biddingInfo?.UserCanPlaceBid == false;

        public string MyMaxProxyBidText => FormatMyMaxProxyBid();

        /// <summary>
        /// Formats the increment into the bid-now label; with no bidding info a null increment is
        /// passed to the formatter.
        /// </summary>
        public string BuyingOptionsIncrementLabel => string.Format(AppResources.BidNowIncrementLabel, (_biddingInfo?.BidIncrement).FormatMoneyAmount());
    }
}
