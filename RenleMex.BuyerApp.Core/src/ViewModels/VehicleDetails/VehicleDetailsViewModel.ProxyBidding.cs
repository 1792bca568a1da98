/*
 * Handles proxy bidding on the vehicle details screen. It loads the user's proxy bidding info,
 * checks the entered maximum against the bid increment, opens confirmation through
 * _biddingInfoViewModel, and calls _biddingService to place or delete the bid. Controls are locked
 * and unlocked by calling ProxyBidUpdateTriggered with the registration number, and
 * OnProxyBidUpdateTriggered applies such an update only when the number matches this vehicle. The
 * lower region exposes read-only display properties that format grade, mileage, report links,
 * guide pricing and HPI data from InventoryDetails.
 */
using RenleMex.ApiClient;
using GalaSoft.MvvmLight;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Extensions;
using System.Globalization;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using System.Threading;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Threading.Tasks.Sources;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.Helpers;
using System.Linq;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public partial class VehicleDetailsViewModel : ViewModelBase,
        ISafeDisposable,
        BidConfirmationViewModel.IBidConfirmationListener,
        OpenInvoiceViewModel.IViewInvoiceViewModelListener,
        EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener,
        BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        public bool ShouldEnableBidControls
        {
            get => _shouldEnableBidControls;
            set
            {
                // Set returns true only when the value actually changes, so the title refresh, the
                // push into the input view model and the command re-evaluation run once per real
                // change.
                if (Set(ref _shouldEnableBidControls, value))
                {
                    RaisePropertyChanged(nameof(ProxyBidButtonTitle));

                    // Keeps the amount input's own enabled state in step with this flag, so typing
                    // is blocked while a bid request or confirmation is in progress.
                    ProxyBiddingBidInputViewModel.ControlsEnabled = value;
                    ProxyBidCommand.RaiseCanExecuteChanged();
                    DeleteProxyBidCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShouldEnablePlacingProxyBid
        {
            get => _shouldEnablePlacingProxyBid;
            set
            {
                // Turned off when the entered amount is rejected and back on by
                // OnProxyBiddingUserAmountChanged; only ProxyBidCommand depends on it.
                if (Set(ref _shouldEnablePlacingProxyBid, value))
                {
                    ProxyBidCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string RecommendedBidAmount => FormatRecommendedBidAmount();

        /// <summary>
        /// Shows the increment in whole units next to the nearest valid amount. When
        /// _proxyBiddingInfo is null, the lifted division yields null and that null is passed to
        /// the formatter.
        /// </summary>
        public string InvalidBidWarningText => string.Format(AppResources.InvalidBidWarningText,
            MoneyAmountFormatter.FormatMoneyAmount((_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier)),
            RecommendedBidAmount);

        private decimal? MyMaxProxyBidAmount
        {
            get => ProxyBiddingBidInputViewModel.Amount;
            // A null assignment stores 0, because the input view model holds a non-nullable
            // amount.
            set => ProxyBiddingBidInputViewModel.Amount = value.GetValueOrDefault();
        }

        public async void OnBidConfirmationTaskSucceeded(object response)
        {
            // Passing true unlocks the controls that OnProxyBidTapped locked before opening
            // confirmation.
            _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, true);
            OpenDefaultBiddingInfoView();
            HandleBidConfirmationResponse(response);
        }

        public async void OnBidConfirmationTaskFailed(Exception e, BidConfirmationViewModel bidConfirmationViewModel)
        {
            // Failure re-enables the controls and hands the error body on: a terms demand opens
            // the terms screen, a too-low bid shows the minimum and returns to the default view.
            _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, true);
            HandleInitialBidConfirmationResponse(e, bidConfirmationViewModel);
        }

        public void OnBidConfirmationDisposed()
        {
            // Closing confirmation without a result must still unlock the controls and restore the
            // default view, or the screen stays locked.
            _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, true);
            OpenDefaultBiddingInfoView();
        }

        private async Task<ProxyBiddingInfo> LoadProxyBiddingInfo(InventoryDetails inventoryDetails, CancellationToken cancellationToken = default, string sourceAction = null)
        {
            // No bidding info is loaded when the user is only viewing. Callers then get null.
            if (!inventoryDetails.ViewingButBidding)
            {
                // Returns null when ViewingButBidding is true, so callers must expect a null
                // result.
                return await FetchProxyBiddingInfo(sourceAction, cancellationToken);
            }

            return null;
        }

        private string GetProxyBidButtonTitle()
        {
            // A null info object falls through to the upgrade title, the same as a user who cannot
            // bid.
            if (_proxyBiddingInfo != null && _proxyBiddingInfo.UserCanPlaceBid)
            {
                return HasPlacedProxyBid ? AppResources.UpdateProxyBidButton : AppResources.ProxyBidButtonTitle;
            }

            return AppResources.UpgradeAccountButton;
        }

        private void OnProxyBidUpdateTriggered(object sender, ProxyBidUpdateArgs e)
        {
            // Updates carrying another vehicle's registration number are ignored.
            if(e.RegistrationNumber == _input.RegistrationNumber)
            {
                ShouldEnableBidControls = e.ShouldEnableBidControls;
            }
        }

        private void OnDeleteBidSuccessfullyEventTriggered(object sender, ProxyBidUpdateArgs e)
        {
            // The state changes are queued through _dispatcher rather than applied on the thread
            // that raised the event.
            _dispatcher.Dispatch(() =>
            {
                if (e.RegistrationNumber == _input.RegistrationNumber)
                {
                    HasPlacedProxyBid = false;
                    RaisePropertyChanged(nameof(ShouldDisplayDeleteProxyBidButton));
                    // Resets the input to one bid increment in whole units. For example, an
                    // increment of 5000 minor units with a multiplier of 100 gives 50.
                    ProxyBiddingBidInputViewModel.Amount = _proxyBiddingInfo.BidIncrement / CurrencyMultiplier;
                }
            });
        }

        private void OnUpdateBidSuccessfullyEventTriggered(object sender, ProxyBidUpdateArgs e)
        {
            _dispatcher.Dispatch(() =>
            {
                if (e.RegistrationNumber == _input.RegistrationNumber)
                {
                    _proxyBiddingInfo.ProxyBid = new ProxyBid
                    {
                        Amount = (int)e.Amount * CurrencyMultiplier,
                        CurrencyCode = _proxyBiddingInfo.CurrencyCode
                    };
                    ProxyBiddingBidInputViewModel.Amount = e.Amount;
                    HasPlacedProxyBid = true;
                    // Clears any earlier error, since the stored bid now matches the input.
                    ProxyBiddingBidWarningText = string.Empty;
                }
            });
        }

        private async Task<ProxyBiddingInfo> LoadProxyBiddingInfoAsync(CancellationToken cancellationToken, string sourceAction = null)
        {
            return await LoadProxyBiddingInfo(InventoryDetails, cancellationToken, sourceAction);
        }

        private void OnProxyBidTapped()
        {
            // Users who cannot bid are sent to the upgrade link instead, which matches the upgrade
            // title from GetProxyBidButtonTitle.
            if (_proxyBiddingInfo.UserCanPlaceBid)
            {
                LogProxyBidTapped();

                ProxyBiddingBidWarningText = InvalidBid ? InvalidBidWarningText : string.Empty;
                // If the warning is still shown, no confirmation opens and placing is disabled
                // until the amount is edited.
                if (!ShouldDisplayBidWarningMessage)
                {
                    // Kept in a field so PlaceProxyBid, run later from confirmation, sends exactly
                    // the amount that was confirmed.
                    _currentlyConfirmingProxyBid = new ProxyBid
                    {
                        Amount = (int)ProxyBiddingBidInputViewModel.Amount * CurrencyMultiplier,
                        CurrencyCode = _proxyBiddingInfo.CurrencyCode
                    };
                    _biddingInfoViewModel.OnPlaceProxyBidTapped(_currentlyConfirmingProxyBid.Amount / CurrencyMultiplier,  PlaceProxyBid, this);
                    // Locks the controls while the confirmation is open. The confirmation
                    // callbacks above unlock them again.
                    _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, false);
                }
                else
                {
                    ShouldEnablePlacingProxyBid = false;
                }
            }
            else
            {
                UpgradeAccountTapped(_appConfiguration.UpgradeAccountLink);
            }
        }

        private void OnDeleteProxyBidTapped()
        {
            LogOpeningDeleteProxyBidAction();
            _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, false);
            // DeleteProxyBid is handed over as the action that runs only if the user confirms.
            _biddingInfoViewModel.OnDeleteProxyBidTapped(DeleteProxyBid, this);
        }

        private async Task<object> PlaceProxyBid()
        {
            // Pushes the deadline to the last second of the sale end day. A sale ending at 14:30
            // gives 23:59:59 on the same date.
            DateTime saleEnds = InventoryDetails.SaleDetails.SaleEndDate.Date.AddDays(1).AddSeconds(-1);
            try
            {
                _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, false);
                // Amounts are held in minor units, and dividing by CurrencyMultiplier sends the
                // whole-unit figure.
                return await _biddingService.PlaceProxyBidAsync(InventoryDetails.ProxyBidUrl, _currentlyConfirmingProxyBid.Amount / CurrencyMultiplier,
                        _input.RegistrationNumber, _proxyBiddingInfo.CurrencyCode, InventoryDetails.VehicleDetails.SignificantFields,
                        saleEnds);
            }
            catch (ApiException apiException)
            {
                ProxyBiddingBidWarningText = AppResources.GenericErrorShorMessage;
                LogError("place_proxy_bid", "place_proxy_bid",
                    apiException.GetApiStatusCode(), apiException.Message);
                
                // Rethrows after logging so the caller running this task still sees the failure.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the controls are always unlocked once the
                // request ends.
                _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, true);
            }
        }

        private async Task<object> DeleteProxyBid()
        {
            // Starts true and is cleared only by the ApiException handler, so the confirmation log
            // in finally is skipped when the API rejects the delete.
            var successfulDeletion = true;
            try
            {
                _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, false);
                return await _biddingService.DeleteProxyBidAsync(_input.RegistrationNumber);
            }
            catch (ApiException aex)
            {
                successfulDeletion = false;
                LogError("delete_proxy_bid", "delete_proxy_bid",
                    aex.GetApiStatusCode(), aex.Message);
                ProxyBiddingBidWarningText = AppResources.GenericErrorShorMessage;
                
                throw;
            }
            finally
            {
                _biddingService.ProxyBidUpdateTriggered(_input.RegistrationNumber, true);
                if (successfulDeletion)
                {
                    LogConfirmingDeleteProxyBidAction();
                }
            }
        }

        private string FormatRecommendedBidAmount()
        {
            // Rounds the entered amount up to the next multiple of the increment. With an
            // increment of 100 and an amount of 250, the remainder is 50, the step is 50 and the
            // result is 300. An amount that is already a multiple, such as 300, moves a full step
            // to 400. If the result exceeds MaximumValue, one increment is taken off, so 250 would
            // give 200. A null increment makes every lifted step null.
            var bidIncrement = _proxyBiddingInfo?.BidIncrement / CurrencyMultiplier;
            var remainder = MyMaxProxyBidAmount % bidIncrement;
            var result = bidIncrement - remainder;
            var newMyMaxProxyBidAmount = MyMaxProxyBidAmount + result;
            return newMyMaxProxyBidAmount > ProxyBiddingBidInputViewModel.MaximumValue ? MoneyAmountFormatter.FormatMoneyAmount(MyMaxProxyBidAmount - bidIncrement + result) : MoneyAmountFormatter.FormatMoneyAmount(MyMaxProxyBidAmount + result);
        }


        private bool CanPlaceProxyBid()
        {
            // All three must hold: an amount is entered, the controls are not locked, and the last
            // amount was not rejected.
            return MyMaxProxyBidAmount.HasValue && ShouldEnableBidControls && ShouldEnablePlacingProxyBid;
        }

        private void OnProxyBiddingUserAmountChanged(object sender, EventArgs e)
        {
            // Any edit clears the previous warning and lifts both locks, so the user can try a new
            // amount.
            ProxyBiddingBidWarningText = string.Empty;

            ShouldEnableBidControls = true;
            ShouldEnablePlacingProxyBid = true;
        }

        #region Section Properties

        public string MileageCellTitle => string.Format(AppResources.MileageTextWithWarranty, MileageValue, MileageWarrantyStatus);
        public string WarrantyPlaceHolder => $"({MileageWarrantyStatus})";

        public string GradeCellTitle => Grade?.Type(InventoryDetails?.VehicleDetails?.VehicleType);

        /// <summary>
        /// Falls back to Grade.Unknown when no grade is available, and GetGrade is called a second
        /// time to read the value.
        /// </summary>
        public Grade? Grade => InventoryDetails?.VehicleDetails?.GetGrade().HasValue ?? false
            ? InventoryDetails.VehicleDetails.GetGrade()
            : ViewModels.VehicleDetails.Grade.Unknown;

        public string GradeValueText => Grade?.Value();
        public bool IsGradeViewVisible => Grade.HasValue;

        /// <summary>
        /// The applicability flag defaults to false when any part of the chain is missing.
        /// </summary>
        public bool ShouldDisplayEVBatteryGrade => EVBatteryGrade.DisplayEVBatteryGrade(
            InventoryDetails?.VehicleDetails?.AdditionalInformation?.EVBatteryGrade?.IsApplicable ?? false);

        public string EVBatteryButtonTitle => AppResources.Battery;

        /// <summary>
        /// The chain is wrapped in parentheses, so the extension method receives null instead of
        /// being skipped when a link in the chain is missing.
        /// </summary>
        public EVBatteryGrade EVBatteryGrade => (InventoryDetails?.VehicleDetails?.AdditionalInformation?.EVBatteryGrade?.Condition).GetEVBatteryGradeForValue();

        public string ConditionReportButtonTitle => AppResources.ConditionReport;

        /// <summary>
        /// The section shows only when a condition link exists and its Href parses as a valid URI.
        /// </summary>
        public bool ShouldDisplayConditionReport => ConditionReportLink?.Href?.IsValidUri() ?? false;

        public bool HasMechanicalReport => MechanicalReportLink?.Href?.IsValidUri() ?? false;
        public string MechanicalReportSectionTitle => MechanicalReportLink.GetMechanicalReportTitle();

        public string MechanicalReportButtonTitle => AppResources.MechanicalReport;

        public RelayCommand ViewEVDetailsCommand { get; }

        public RelayCommand ConditionReportCommand { get; }

        public RelayCommand MechanicalReportCommand { get; }

        public RelayCommand GuidePricingCommand { get; }

        public string CapCleanCellTitle => string.Format(AppResources.CapCleanLabel, CapPriceValue);

        public string GuidePricingButtonTitle => AppResources.GuidePricing;
        public bool ShouldDisplayGuidePricing => this.HasInformationAboutAtLeastOnePrice();

        public string HpiSpecCheckButtonTitle => AppResources.HpiSpecCheckButtonTitle;
        public string HpiSpecCheckTitle => string.Format(AppResources.HpiSpecCheckTitle, HpiSpecPrice);
        /// <summary>
        /// Uses the invariant culture with one decimal place, so 3 renders as "3.0" with a dot
        /// separator whatever the device locale.
        /// </summary>
        public string HpiRating => InventoryDetails?.Hpi?.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture);
        public bool ShouldDisplayHpiSection => InventoryDetails?.Hpi != null;
        public RelayCommand HpiSpecCheckCommand { get; }

        public string ClaimsAcceptanceText => AppResources.NoClaimsAcceptedText;
        /// <summary>
        /// Only these two mechanical report types show the no-claims text. A missing link shows
        /// nothing.
        /// </summary>
        public bool ShouldDisplayClaimsAcceptanceText => MechanicalReportLink?.Type == ReportType.OriginalInspectorCertificateLink ||
                                                         MechanicalReportLink?.Type == ReportType.Cap;
        public bool ShouldDisplayMechanicalReportBreakdown => InventoryDetails?.VehicleDetails?.Assessment?.CategoryMapping?.Any() ?? false;
        #endregion

        #region Retry Properties

        public string RetryButtonText => AppResources.TryAgain;

        public bool ShouldDisplayRetryButton { get; private set; }

        #endregion
        private List<ReportLink> ReportLinks => InventoryDetails?.VehicleDetails?.ReportUrls;

        /// <summary>
        /// Takes the first matching link. Both helpers return null when there are no report URLs.
        /// </summary>
        private ReportLink ConditionReportLink => ReportLinks?.FirstOrDefault(link => link.IsConditionLink());

        private ReportLink MechanicalReportLink => ReportLinks?.FirstOrDefault(link => link.IsMechanicalLink());

        private string HpiSpecPrice => MoneyAmountFormatter.FormatMoneyAmount(InventoryDetails?.Hpi?.OptionsPrice);

        /// <summary>
        /// Strips all spaces from the CAP clean text, so "12 500" becomes "12500". Empty or missing
        /// text shows "-".
        /// </summary>
        private string CapPriceValue => !string.IsNullOrEmpty(InventoryDetails?.VehicleDetails?.CapClean()?.Information) ?
            InventoryDetails.VehicleDetails.CapClean().Information.Replace(" ", string.Empty) : "-";

        /// <summary>
        /// A missing mileage is passed as 0, with "-" as the formatter's second argument.
        /// </summary>
        private string MileageValue => VehicleInformationFormatter.FormatMileage(InventoryDetails
            ?.VehicleDetails?.VehicleDescriptionItems?.Mileage() ?? 0, "-");

        private string MileageWarrantyStatus => VehicleInformationFormatter.FormatWarrantyStatus(
            InventoryDetails?.VehicleDetails?.MileageWarranted, AppResources.UnknownMileage);
    }
}
