/*
 * Turns live-sale screen events into analytics actions sent through an IAnalyticsLogger. The
 * screen reports sale state, inventory changes and user taps. The logger keeps the latest
 * inventory details, the sale state and per-lot tracking (bids placed, images viewed, whether the
 * user interacted) and adds them to each event's parameters. Every event starts from the two sale
 * codes, so SaleCode and LolSaleCode should be set before events fire. Per-lot tracking builds up
 * until OnLotEnded logs EndLot and resets it, while JoinSale fires at most once per instance.
 */
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Analytics
{
    public class LiveSaleLogger
    {
        private const string JoinSaleActionName = "JoinSale";
        private const string EndLotActionName = "EndLot";
        private const string EndSaleActionName = "EndSale";
        private const string ScreenDismissedActionName = "LiveSaleDismiss";
        private const string BackgroundActionName = "LiveSaleBackground";
        private const string BatteryReportActionName = "ev_battery_overlay";
        private const string ConditionReportActionName = "Cond_report";
        private const string MechanicalReportActionName = "Mech_report";
        private const string ViewMessagesActionName = "Message_clerk";
        private const string TotalTimeInSaleKey = "totalTimeInSale";
        private const string TotalTimeWathcingVideoKey = "totalTimeWatchingVideo";
        private const string NumberOfLotsViewedKey = "numberOfLotsViewed";
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Latest details stored by OnInventoryDetailsChanged. They are used whenever no details
        /// are passed in, and always for the battery, mechanical and cosmetic grades.
        /// </summary>
        private LiveInventoryDetailsWithUserInformation _liveInventoryDetailsWithUserInformation;
        /// <summary>
        /// Set by bids, image taps and report taps. It is reported as interaction_Flag and cleared
        /// by Reset after each lot.
        /// </summary>
        private bool _interacted;
        /// <summary>
        /// Image numbers start at one. The set begins with 1, so the first image counts as viewed
        /// before any swipe.
        /// </summary>
        private readonly HashSet<int> _viewedImages = new HashSet<int> { 1 };
        /// <summary>
        /// Bid amounts already divided by 100, kept in the order placed and cleared for each lot by
        /// Reset.
        /// </summary>
        private readonly List<long> _placedBids = new List<long>();
        private SaleState _saleState = SaleState.Joining;

        public LiveSaleLogger(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        public string LolSaleCode { get; set; }
        public string SaleCode { get; set; }

        /// <summary>
        /// Nothing in this class clears it, so JoinSale is logged at most once per instance.
        /// </summary>
        private bool DidJoinSale { get; set; }

        /// <summary>
        /// Sorted comma list. For example, swipes to positions 2 and 0 give {1, 3} and "1,3",
        /// because position 0 maps to the 1 already present.
        /// </summary>
        private string ViewedImagesValue => string.Join(",", _viewedImages.Order());

        public void OnSaleStateChanged(SaleState saleState)
        {
            _saleState = saleState;
        }

        /// <summary>
        /// The first non-null details trigger JoinSale. Any later value, including null, only
        /// replaces the stored details.
        /// </summary>
        public void OnInventoryDetailsChanged(LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation)
        {
            if (!DidJoinSale && liveInventoryDetailsWithUserInformation != null)
            {
                DidJoinSale = true;
                _liveInventoryDetailsWithUserInformation = liveInventoryDetailsWithUserInformation;
                var parameters = CreateSaleIdParameters();
                AddInventoryDetailsParameters(parameters);
                AddSaleStateParameter(parameters);
                _analyticsLogger.LogAction(JoinSaleActionName, parameters);
            }
            else
            {
                _liveInventoryDetailsWithUserInformation = liveInventoryDetailsWithUserInformation;
            }
        }

        public void OnBidPlaced(long bidAmount)
        {
            OnInteracted();
            // Integer division drops the remainder, so 150099 is stored as 1500.
            _placedBids.Add(bidAmount / 100);
        }

        public void OnImageTapped()
        {
            OnInteracted();
        }

        public void OnImageSwiped(int position)
        {
            OnInteracted();
            // Positions arrive zero-based and are stored one-based. The set ignores repeats.
            _viewedImages.Add(position + 1);
        }

        public void OnBatteryReportTapped()
        {
            OnInteracted();
            var parameters = CreateReportParameters();
            parameters.Add("e_category", "button");
            parameters.Add("e_action", "open");
            _analyticsLogger.LogAction(BatteryReportActionName, parameters);
        }

        public void OnMechanicalReportTapped()
        {
            OnInteracted();
            _analyticsLogger.LogAction(MechanicalReportActionName,CreateReportParameters());
        }

        public void OnConditionReportTapped()
        {
            OnInteracted();
            _analyticsLogger.LogAction(ConditionReportActionName,CreateReportParameters());
        }

        /// <summary>
        /// Unlike the report taps, opening clerk messages does not set the interaction flag.
        /// </summary>
        public void OnClerkMessagesButtonTapped()
        {
            _analyticsLogger.LogAction(ViewMessagesActionName, CreateReportParameters());
        }

        /// <summary>
        /// lotsViewed is an int, so it is always sent. Either time value is left out when null.
        /// </summary>
        public void OnClose(int lotsViewed, int? totalTimeInSale, int? totalTimeWatchingVideo)
        {
            var dictionary = CreateSaleIdParameters();
            AddInventoryDetailsParameters(dictionary);
            AddSaleStateParameter(dictionary);
            AddValueIfNotNull(dictionary, TotalTimeInSaleKey, totalTimeInSale);
            AddValueIfNotNull(dictionary, TotalTimeWathcingVideoKey, totalTimeWatchingVideo);
            AddValueIfNotNull(dictionary, NumberOfLotsViewedKey, lotsViewed);
            _analyticsLogger.LogAction(EndSaleActionName, dictionary);
        }

        /// <summary>
        /// While vehicle details are still loading, the event carries the lot id instead of the
        /// vehicle fields.
        /// </summary>
        public void OnLotEnded(LotEndedInformation lotEndedInformation, bool watchedVideo)
        {
            var parameters = CreateSaleIdParameters();

            if (lotEndedInformation.VehicleDetailsInProgress)
            {
                AddLoadingVehicleDetailsParameters(parameters, lotEndedInformation.LotId);
            }
            else
            {
                AddInventoryDetailsParameters(parameters, lotEndedInformation.LiveInventoryDetailsWithUserInformation);
            }

            AddSaleStateParameter(parameters);
            AddLotEndedParameters(parameters, lotEndedInformation);
            var videoWatchedValue = watchedVideo ? "video_viewed" : "video_hidden";
            parameters["video_played_flag"] = videoWatchedValue;
            // For example, image-viewed|in-page|1,3.
            parameters["image_engagement"] = $"image-viewed|in-page|{ViewedImagesValue}";

            _analyticsLogger.LogAction(EndLotActionName, parameters);
            // Must come after LogAction, since it clears the bids, interaction flag and images
            // that the EndLot event reports.
            Reset();
        }

        public void OnScreenDismissed(bool vehicleDetailsInProgress, long? newLotId, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation, int lotsViewed, int totalTimeInSale, int totalTimeWatchingVideo)
        {
            LogScreenDismissedOrPutInBackground(ScreenDismissedActionName, vehicleDetailsInProgress, newLotId, liveInventoryDetailsWithUserInformation, lotsViewed, totalTimeInSale, totalTimeWatchingVideo);
        }

        /// <summary>
        /// Passes no counts or times, so the background event leaves out those three keys.
        /// </summary>
        public void OnAppPutInBackground(bool vehicleDetailsInProgress, long? newLotId, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation)
        {
            LogScreenDismissedOrPutInBackground(BackgroundActionName, vehicleDetailsInProgress, newLotId, liveInventoryDetailsWithUserInformation);
        }

        /// <summary>
        /// Unlike the dismiss and lot-end events, this one carries no sale state or bid
        /// information.
        /// </summary>
        public void OnVideoVisibilityUpdated(bool isVisible, bool vehicleDetailsInProgress, long? newLotId, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation)
        {
            var parameters = CreateSaleIdParameters();
            var event_name = isVisible ? "videoOpened" : "videoHidden";

            if (vehicleDetailsInProgress)
            {
                AddLoadingVehicleDetailsParameters(parameters, newLotId);
            }
            else
            {
                AddInventoryDetailsParameters(parameters, liveInventoryDetailsWithUserInformation);
            }

            _analyticsLogger.LogAction(event_name, parameters);
        }

        /// <summary>
        /// Shared by the dismiss and background events. It includes the current lot's bid summary
        /// without resetting it.
        /// </summary>
        private void LogScreenDismissedOrPutInBackground(
            string reason,
            bool vehicleDetailsInProgress,
            long? newLotId,
            LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation,
            int? lotsViewed = null,
            int? totalTimeInSale = null,
            int? totalTimeWatchingVideo = null)
        {
            var parameters = CreateSaleIdParameters();

            if (vehicleDetailsInProgress)
            {
                AddLoadingVehicleDetailsParameters(parameters, newLotId);
            }
            else
            {
                AddInventoryDetailsParameters(parameters, liveInventoryDetailsWithUserInformation);
            }

            AddValueIfNotNull(parameters, NumberOfLotsViewedKey, lotsViewed);
            AddValueIfNotNull(parameters, TotalTimeInSaleKey, totalTimeInSale);
            AddValueIfNotNull(parameters, TotalTimeWathcingVideoKey, totalTimeWatchingVideo);
            AddSaleStateParameter(parameters);
            AddCurrentLotBidInformation(parameters);

            _analyticsLogger.LogAction(reason, parameters);
        }

        /// <summary>
        /// Either code is null if its property was never set.
        /// </summary>
        private Dictionary<string, string> CreateSaleIdParameters()
        {
            return new Dictionary<string, string>
            {
                {"peepSaleID", SaleCode},
                {"lolSaleID", LolSaleCode}
            };
        }

        private Dictionary<string, string> CreateReportParameters()
        {
            var parameters = CreateSaleIdParameters();
            AddInventoryDetailsParameters(parameters);
            AddSaleStateParameter(parameters);
            return parameters;
        }

        /// <summary>
        /// The passed details, if any, supply the VRM, lot number, tracked flag and vehicle type.
        /// The three grade values and the mechanical report link are always read from the stored
        /// details, so they can be null even when an argument is given.
        /// </summary>
        private void AddInventoryDetailsParameters(Dictionary<string, string> parameters, LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation = null)
        {
            var mechReportLink = _liveInventoryDetailsWithUserInformation?.LiveInventoryDetails?.ReportUrls
                ?.FirstOrDefault(link => link.IsMechanicalLink());
            liveInventoryDetailsWithUserInformation ??= _liveInventoryDetailsWithUserInformation;
            if (liveInventoryDetailsWithUserInformation != null)
            {
                parameters["VRM_current"] = liveInventoryDetailsWithUserInformation.LiveInventoryDetails.Vrm;
                parameters["lotID_current"] = liveInventoryDetailsWithUserInformation.LiveInventoryDetails.LotNumber;
                // Booleans format as "True" or "False".
                parameters["tracked_Flag"] = $"{liveInventoryDetailsWithUserInformation.InventoriesInterestItemInformation.IsTracked}";
                parameters["vehicleType"] = liveInventoryDetailsWithUserInformation.LiveInventoryDetails.VehicleType;
                parameters["batteryGrade"] = (_liveInventoryDetailsWithUserInformation?.LiveInventoryDetails?.AdditionalInformation?.EVBatteryGrade).GetBatteryGradeAnalyticsValue();
                parameters["MechReportCombo"] = _liveInventoryDetailsWithUserInformation?.LiveInventoryDetails?.Assessment.GetAnalyticsColor(mechReportLink);
                parameters["CondGrade"] = _liveInventoryDetailsWithUserInformation?.LiveInventoryDetails?.CosmeticGrade;
            }
        }

        private void AddLoadingVehicleDetailsParameters(Dictionary<string, string> parameters, long? newLotId)
        {
            // Sends "True". A null newLotId becomes an empty string through interpolation.
            parameters["loading_Details"] = $"{true}";
            parameters["lol_Lot_Id"] = $"{newLotId}";
        }

        private void AddSaleStateParameter(Dictionary<string, string> parameters)
        {
            parameters["saleState"] = _saleState.ToString();
        }

        private void AddLotEndedParameters(Dictionary<string, string> parameters, LotEndedInformation lotEndedInformation)
        {
            parameters["lot_Status"] = lotEndedInformation.LotStatus.ToString();
            
            // lot_Won is sent only for sold lots, as True when the winning bid source is You.
            if (lotEndedInformation.LotStatus == Api.Data.LiveOnlineApi.ConnectToSale.LotStatus.Sold)
            {
                parameters["lot_Won"] = $"{lotEndedInformation.BidSource == BidSource.You}";
            }
            
            AddCurrentLotBidInformation(parameters);
        }

        private void AddCurrentLotBidInformation(Dictionary<string, string> parameters)
        {
            parameters["num_Bids_Placed"] = $"{_placedBids.Count}";
            parameters["bid_Amounts"] = $"{string.Join(",", _placedBids)}";
            parameters["interaction_Flag"] = $"{_interacted}";
        }

        private void OnInteracted()
        {
            _interacted = true;
        }

        /// <summary>
        /// Restores the starting state of per-lot tracking, with image 1 marked as viewed again.
        /// </summary>
        private void Reset()
        {
            _placedBids.Clear();
            _interacted = false;
            _viewedImages.Clear();
            _viewedImages.Add(1);
        }

        /// <summary>
        /// An empty nullable int boxes to null, so a missing optional value leaves its key out
        /// instead of sending an empty string.
        /// </summary>
        private void AddValueIfNotNull(Dictionary<string, string> parameters, string key, object value)
        {
            if (value != null)
            {
                parameters[key] = $"{value}";
            }
        }
    }
}
