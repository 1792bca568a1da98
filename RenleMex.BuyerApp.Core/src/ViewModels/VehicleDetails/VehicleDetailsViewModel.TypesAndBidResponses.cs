/*
 * Declares the vehicle details view model's navigation contract, its proxy-bid modification kinds
 * and its analytics name constants, and handles proxy-bid info loading and bid confirmation
 * responses. FetchProxyBiddingInfo stores the fetched info in _proxyBiddingInfo, subscribes to the
 * bidding service's proxy-bid events and moves the proxy bidding section to content or error. The
 * confirmation handlers then update shared state: _proxyBiddingInfo, _biddingInfo,
 * HasPlacedProxyBid and the warning text. HandleBidConfirmationResponse reads and writes
 * _proxyBiddingInfo in both branches, so a successful fetch must already have set it. After a
 * successful bid, a vehicle that is not tracked gets tracked, and a tracking failure does not undo
 * the bid state.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Localization;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AppCenter.Crashes;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public partial class VehicleDetailsViewModel : ViewModelBase, ISafeDisposable, BidConfirmationViewModel.IBidConfirmationListener, OpenInvoiceViewModel.IViewInvoiceViewModelListener, EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener, BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener, BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        /// <summary>
        /// Combines the price, report, note, image gallery and live-sale navigation contracts, and
        /// adds the further destinations and feedback (snackbar, scrolling to the bid editor)
        /// reachable from vehicle details.
        /// </summary>
        public interface INavigationService : IVehiclePricesNavigationService, IVehicleDetailsReportNavigationService, IVehicleNoteNavigationService, IVehicleImageGalleryNavigationService, ILiveSaleNavigationService
        {
            void NavigateToUpgradeAccount(string analyticsAction);

            void NavigateToSpecCheck(HpiInput hpiInput);

            void NavigateToEVDetails(EVBatteryGradeDetailsViewModel.Input input);

            void NavigateToListingChanges(ListingChangesViewModel.Input input);

            void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input);

            void NavigateToPurchases();

            void ShowProxyBidModifiedSnackbar(string message);

            void ScrollToBiddingSectionAndOpenEditBidControl();
        }

        /// <summary>
        /// Passed to OnProxyBidModified: Update after a successful proxy bid confirmation, Delete
        /// from every other confirmation response.
        /// </summary>
        public enum ProxyBidModification
        {
            Update,
            Delete
        }

        /// <summary>
        /// Literal names sent to analytics; VehicleHpiSpecDetailsViewModel reuses the Parameters
        /// keys, so renaming a value changes what both screens report.
        /// </summary>
        public static class VehicleDetailsAnalyticsConstants
        {
            public const string ScreenNamePreSale = "Lot_details";
            public const string ScreenNamePostSale = "Lot_details_post_sale";

            public static class Actions
            {
                public const string LotViewActionName = "LotView";
                public const string InventoryDetailsCompleteActionName = "Api_Call_Complete";
                public const string AllPricesTappedActionName = "Guide_pricing";
                public const string ConditionReportActionName = "Cond_report";
                public const string AiImagesReportActionName = "Ai_images_report";
                public const string MechanicalReportActionName = "Mech_report";
                public const string BatteryReportActionName = "ev_battery_overlay";
                public const string HpiSpecTappedActionName = "Hpi_spec_check";
                public const string EnterSaleAction = "Enter_Sale";
                public const string ViewInvoiceActionName = "Invoice_Modal_Opened";
                public const string SuspendedBidViewActionName = "suspended_proxy_bid_view";
                public const string TrackActionName = "Track";
                public const string UntrackActionName = "Untrack";
                public const string ProxyBidTappedAction = "Proxy_Bid";
                public const string ProxyBidConfirmationSuccessAction = "Proxy_Bid_Confirmation";
                public const string OpenDeleteProxyBidAction = "delete_proxy_bid_open";
                public const string ConfirmDeleteProxyBidAction = "delete_proxy_bid_confirm";
                public const string RetryActionName = "retry";
                public const string BidNowTappedAction = "Bid_Now";
                public const string BidNowConfirmationSuccessAction = "Bid_Now_Confirmation";
                public const string BiddingUpgradeAction = "Bidding_Upgrade";
                public const string VehicleDetailsCloseAction = "Lot_Close";
            }

            public static class Errors
            {
                /// <summary>
                /// Passed to LogError as the name of the request that failed, paired with a
                /// SourceActions value naming what triggered it.
                /// </summary>
                public static class Requests
                {
                    public const string TrackVehicle = "track_vehicle";
                    public const string ProxyBiddingInfo = "proxy_bidding_info";
                    public const string PlaceProxyBid = "place_proxy_bid";
                    public const string DeleteProxyBid = "delete_proxy_bid";
                }

                /// <summary>
                /// Each value names the user or lifecycle step that led to a failed request, so the
                /// same request can be told apart by its trigger in the error logs.
                /// </summary>
                public static class SourceActions
                {
                    public const string InitialLoading = "initial_loading";
                    public const string Retry = "retry";
                    public const string BidConfirmationSucceeded = "bid_confirmation_succeeded";
                    public const string SuspendedBidConfirmation = "suspended_bid_confirmation";
                    public const string PlaceProxyBid = "place_proxy_bid";
                    public const string DeleteProxyBid = "delete_proxy_bid";
                }
            }

            public static class Parameters
            {
                public const string Vrm = "VRM";
                public const string VrmCurrent = "VRM_current";
                public const string VehicleType = "vehicle-type";
                public const string LotNumber = "LotNumber";
                public const string SaleCode = "SaleCode";
                public const string LotViewSource = "lot-view-source";
                public const string SaleNo = "SaleNo";
                public const string LotNo = "LotNo";
                public const string ImageNo = "ImageNo";
                public const string ImageType = "ImageType";
                public const string SaleIdCurrent = "saleID_current";
                public const string LotIdCurrent = "lotID_current";
                public const string BidPrice = "bid_price";
                public const string ScreenName = "screen_name";
                public const string ImageEngagement = "image_engagement";
                public const string HpiSpecFlag = "HpiSpecFlag";
                public const string HpiSpecRating = "HpiSpecRating";
                public const string HpiVehicleBasePrice = "HpiVehicleBasePrice";
                public const string HpiOptionalEquipmentPrice = "HpiOptionalEquipmentPrice";
                public const string HpiTotalVehiclePrice = "HpiTotalVehiclePrice";
                public const string MechReportCombo = "MechReportCombo";
                public const string Label = "Label";
                public const string LotId = "lotID";
                public const string InvoiceStatus = "InvoiceStatus";
                public const string LolSaleId = "lolSaleID";
                public const string PeepSaleId = "peepSaleID";
                public const string BatteryGrade = "batteryGrade";
                public const string ECategory = "e_category";
                public const string EAction = "e_action";
                public const string AllFacets = "All_facets";
            }

            public static class Values
            {
                public const string HpiAvailable = "hpi-available";
                public const string HpiIsNotAvailable = "hpi-is-not-available";
                public const string Button = "button";
                public const string Open = "open";
            }
        }

        /// <summary>
        /// Sets the proxy section to Loading, fetches from InventoryDetails.ProxyBiddingInfoUrl
        /// and, on success, sets up the bid input and shows content. A 500 response and other
        /// ApiException failures each show their own error message, and a
        /// RequestCanceledDueToNoReauthException is swallowed, which leaves the section in Loading.
        /// Exceptions of any other type propagate. sourceAction is used only to label logged
        /// errors.
        /// </summary>
        private async Task<ProxyBiddingInfo> FetchProxyBiddingInfo(string sourceAction, CancellationToken cancellationToken)
        {
            ProxyBiddingViewState.CurrentState = ViewState.State.Loading;
            try
            {
                // The await comes before the event wiring, so a failed fetch leaves the existing
                // subscriptions untouched.
                _proxyBiddingInfo = await _biddingService.FetchProxyBiddingInfoAsync(InventoryDetails.ProxyBiddingInfoUrl, cancellationToken);
                // These handlers are detached before being attached on every successful fetch,
                // so a retry or reload keeps a single subscription per handler.
                _biddingService.ProxyBidUpdateTriggeredEvent -= OnProxyBidUpdateTriggered;
                _biddingService.UpdateProxyBidSuccessfullyEvent -= OnUpdateBidSuccessfullyEventTriggered;
                _biddingService.DeleteProxyBidSuccessfullyEvent -= OnDeleteBidSuccessfullyEventTriggered;
                _biddingService.ProxyBidUpdateTriggeredEvent += OnProxyBidUpdateTriggered;
                _biddingService.UpdateProxyBidSuccessfullyEvent += OnUpdateBidSuccessfullyEventTriggered;
                _biddingService.DeleteProxyBidSuccessfullyEvent += OnDeleteBidSuccessfullyEventTriggered;
                // The input model is set up from the new info before bindings are told to re-read
                // the rights and increment labels.
                ProxyBiddingBidInputViewModel.SetupWithProxyBiddingInfo(_proxyBiddingInfo);
                RaisePropertyChanged(nameof(UserHasNoBuyingRights));
                RaisePropertyChanged(nameof(IncrementLabel));
                ProxyBiddingViewState.CurrentState = ViewState.State.Content;
                // True only when the fetched info carries a proxy bid; the null-conditional also
                // covers a null result from the service.
                HasPlacedProxyBid = _proxyBiddingInfo?.ProxyBid != null;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Don't log to App Center, user will log back in
            }
            catch (ApiResponseException ex) when (ex.HttpResponse.StatusCode == HttpStatusCode.InternalServerError)
            {
                // A 500 response gets a message that invites a retry, and the flag below shows the
                // retry prompt on the error state.
                LogError(VehicleDetailsAnalyticsConstants.Errors.Requests.ProxyBiddingInfo, sourceAction, ex.GetApiStatusCode(), ex.Message);
                ErrorStateMessage = AppResources.ProxyBiddingErrorStateMessageInternalServerError;
                ShouldDisplayRetryMessageOnErrorState = true;
                ProxyBiddingViewState.CurrentState = ViewState.State.Error;
            }
            catch (ApiException ex)
            {
                // Any other API failure gets the general message with no retry prompt.
                LogError(VehicleDetailsAnalyticsConstants.Errors.Requests.ProxyBiddingInfo, sourceAction, ex.GetApiStatusCode(), ex.Message);
                ErrorStateMessage = AppResources.ProxyBiddingErrorStateMessage;
                ShouldDisplayRetryMessageOnErrorState = false;
                ProxyBiddingViewState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                // Runs on every outcome, including the swallowed cancellation and exceptions that
                // propagate, so the page-level state leaves loading even when the proxy section
                // does not.
                ViewState.CurrentState = ViewState.State.Content;
            }
            // Returns the field rather than a local, so after a failure the caller gets the
            // previously stored info, or null if no fetch has ever succeeded.
            return _proxyBiddingInfo;
        }

        /// <summary>
        /// async void, so callers cannot await it. An error that is not an ApiResponseException
        /// opens the default bidding view. Otherwise the body is read as a BidResponse: pending
        /// terms acceptance is handed to _biddingInfoViewModel with the link, and a too-low reason
        /// shows the minimum allowed bid. If neither case matches, nothing changes. A failed
        /// deserialization, or a null status or validation object, throws into the catch-all, which
        /// opens the default view.
        /// </summary>
        private async void HandleInitialBidConfirmationResponse(Exception e, BidConfirmationViewModel bidConfirmationViewModel)
        {
            var ex = e as ApiResponseException;
            if(ex == null)
            {
                OpenDefaultBiddingInfoView();
                return;
            }
            try
            {
                // A body that cannot be read as a BidResponse throws here and ends in the
                // catch-all.
                var response = await ex.GetDeserializedBody<BidResponse>();
                if (response.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                {
                    // When returning TermsAndConditionsViewModel can give exceptions related to the link is outdated or empty
                    // therefore it will go on the catch block and will open the default biding view
                    _termsAndConditionsNeedAcceptingListener = _biddingInfoViewModel;
                    _termsAndConditionsNeedAcceptingListener.OnTermsAndConditionsNeedAccepting(bidConfirmationViewModel, response.TermsAndConditionsAcceptanceStatus.Link);
                }
                else if (response.ValidationError.Reason.Equals(AppResources.ProxyBidTooLowErrorReason))
                {
                    // Extra is divided by CurrencyMultiplier for display. For example, with a
                    // multiplier of 100, an Extra of 525000 is shown and later enforced as 5250.
                    ProxyBiddingBidWarningText = string.Format(AppResources.ProxyBidTooLowErrorMessage, MoneyAmountFormatter.FormatMoneyAmount(response.ValidationError.Extra / CurrencyMultiplier));
                    OpenDefaultBiddingInfoView();
                    // The input minimum is set to the same scaled value the warning shows, so the
                    // user cannot re-enter an amount below it.
                    ProxyBiddingBidInputViewModel.MinimumValue = response.ValidationError.Extra / CurrencyMultiplier;
                }
            }
            catch
            {
                OpenDefaultBiddingInfoView();
            }
        }

        /// <summary>
        /// Only a BidResponse with IsSuccess takes the success path, which copies
        /// _currentlyConfirmingProxyBid into the stored info and reports an Update. Any other
        /// object, including a failed BidResponse or null, takes the default path: it reports a
        /// Delete, clears the placed flag and resets the amount. Both paths need _proxyBiddingInfo
        /// to be non-null.
        /// </summary>
        private async void HandleBidConfirmationResponse(object response)
        {
            switch (response)
            {
                case BidResponse bidResponse when bidResponse.IsSuccess:
                    LogProxyBidConfirmationSuccess();
                    _proxyBiddingInfo.ProxyBid = _currentlyConfirmingProxyBid;
                    HasPlacedProxyBid = true;
                    ProxyBiddingBidWarningText = string.Empty;
                    OnProxyBidModified(ProxyBidModification.Update);
                    RaisePropertyChanged(nameof(ProxyBiddingViewState));
                    // Placing a proxy bid also starts tracking an untracked vehicle.
                    if (VehicleTrackingState == VehicleTrackingState.Untracked)
                    {
                        try
                        {
                            // A tracking ApiException is logged under the bid-confirmation source
                            // action. The proxy bid state set above is kept.
                            await _trackingService.TrackVehicleAsync(Input.RegistrationNumber, InventoryId);
                        }
                        catch (ApiException ex)
                        {
                            LogError(VehicleDetailsAnalyticsConstants.Errors.Requests.TrackVehicle, VehicleDetailsAnalyticsConstants.Errors.SourceActions.BidConfirmationSucceeded, ex.GetApiStatusCode(), ex.Message);
                        }
                    }
                    break;
                default:
                    OnProxyBidModified(ProxyBidModification.Delete);
                    HasPlacedProxyBid = false;
                    RaisePropertyChanged(nameof(ShouldDisplayDeleteProxyBidButton));
                    // Resets the input to one bid increment in display units; for example, an
                    // increment of 10000 with a multiplier of 100 gives 100.
                    ProxyBiddingBidInputViewModel.Amount = _proxyBiddingInfo.BidIncrement / VehicleDetailsViewModel.CurrencyMultiplier;
                    break;
            }
        }

        /// <summary>
        /// Analytics count full and partial success alike. The content refresh depends only on the
        /// response carrying BiddingInfo, so a response without it leaves the stored info, the view
        /// models and tracking as they were.
        /// </summary>
        private async void HandleBidNowConfirmationResponse(BidResponse bidResponse)
        {
            if (bidResponse.IsSuccess || bidResponse.IsPartiallySuccessful)
            {
                LogBidNowConfirmationSuccess();
            }
            // Update content after placing bid
            if(bidResponse.BiddingInfo != null)
            {
                // The stored bidding info is replaced first, because the view model updates and
                // raised properties below read it.
                _biddingInfo = bidResponse.BiddingInfo;
                _biddingInfoViewModel?.UpdateBiddingInfo(_biddingInfo);
                BuyingOptionsBidInputViewModel.SetupWithBiddingInfo(_biddingInfo);
                _biddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
                RaisePropertyChanged(nameof(BuyingOptionsUserHasNoBuyingRights));
                RaisePropertyChanged(nameof(MyMaxProxyBidText));
                RaisePropertyChanged(nameof(CurrentBidStatus));
                RaisePropertyChanged(nameof(CurrentBidReserveStatus));
                RaisePropertyChanged(nameof(FormattedCurrentBidAmount));
                RaisePropertyChanged(nameof(ReserveMet));
                RaisePropertyChanged(nameof(BuyingOptionsIncrementLabel));
                RaisePropertyChanged(nameof(BidNowButtonText));
                // Runs after every dependent property has been raised, once the stored info is
                // current.
                HandleBiddingInfoReceived();
                if (!IsVehicleTracked)
                {
                    try
                    {
                        // Unlike the proxy-bid path, an ApiException here is not logged, and the
                        // refreshed bidding content stays in place.
                        await _trackingService.TrackVehicleAsync(Input.RegistrationNumber, InventoryId);
                    }
                    catch (ApiException)
                    {
                        // When track vehicle call fails
                    }
                }
            }
        }
    }
}
