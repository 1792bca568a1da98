/*
 * Builds display-ready data for one vehicle row in vehicle lists, mostly from an InventorySummary
 * and in a reduced form from a RecommendedVehicle. Three factory methods wrap the main constructor
 * and set the header image, header text and display flags for their screen. Untrack, notes and
 * enter-sale taps are forwarded to a listener held through a weak reference. Untrack is also
 * logged to analytics. Rows count as equal when their registration numbers match and are ordered
 * by the summary's SortOrderIndex.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Persistence;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists
{
    public class VehicleCellViewModel : IComparable<VehicleCellViewModel>, IEquatable<VehicleCellViewModel>
    {
        /// <summary>
        /// Implemented by the screen that owns the rows. Each callback receives the row that was
        /// tapped.
        /// </summary>
        public interface IVehicleCellViewModelListener
        {
            Task OnUntrackTappedAsync(VehicleCellViewModel vehicleCellViewModel);
            void OnNotesTapped(VehicleCellViewModel vehicleCellViewModel);
            void OnEnterSale(VehicleCellViewModel vehicleCellViewModel);
            void OnOpenVdp(VehicleCellViewModel vehicleCellViewModel);
        }

        private const string UntrackAction = "Untrack";

        /// <summary>
        /// The row does not keep its listener alive. Once the listener is collected, taps do
        /// nothing beyond the untrack analytics call.
        /// </summary>
        private WeakReference<IVehicleCellViewModelListener> _listenerReference;
        private IAnalyticsLogger _analyticsLogger;

        private void LogUntrackAction(InventorySummary inventorySummary)
        {
            _analyticsLogger.LogAction(UntrackAction, CreateUntrackParameters(inventorySummary), false);
        }

        /// <summary>
        /// Sends the registration, sale code and lot number under the keys VRM, SaleCode and
        /// LotNumber, all read from the nested summaries.
        /// </summary>
        private Dictionary<string, string> CreateUntrackParameters(InventorySummary inventorySummary)
        {
            var analyticsParameters = new Dictionary<string, string>
            {
                { "VRM", inventorySummary.VehicleSummary.RegistrationNumber },
                { "SaleCode", inventorySummary.SaleSummary.SaleCode },
                { "LotNumber", inventorySummary.LotSummary.LotNumber },
            };
            return analyticsParameters;
        }

        public static VehicleCellViewModel CreateForUpNextScreen(InventorySummary inventorySummary, IVehicleCellViewModelListener listener, IAnalyticsLogger analyticsLogger, User user)
        {
            // Object initializers run after the constructor, so the screen-specific values here
            // set or override what the constructor left.
            return new(inventorySummary, listener, analyticsLogger)
            {
                HeaderImage = VehicleCellHeaderImage.Auction,
                HeaderText = FormatHeaderTextForUpNextScreen(inventorySummary),
                ShouldDisplayBorder = true,
                ShouldDisplayTimelineIndicator = true,
                ShouldDisplayEnterSale = user?.IsBidder == true || user?.HasLiveOnlineUserPrivilegeInfo == false,
            };
        }

        public static VehicleCellViewModel CreateForTrackedVehiclesScreen(InventorySummary inventorySummary, IVehicleCellViewModelListener listener, IAnalyticsLogger analyticsLogger)
        {
            return new(inventorySummary, listener, analyticsLogger)
            {
                HeaderImage = VehicleCellHeaderImage.Calendar,
                HeaderText = FormatHeaderTextForTrackedVehiclesScreen(inventorySummary),
                ShouldDisplayBorder = false,
                ShouldDisplayTimelineIndicator = false,
            };
        }

        public static VehicleCellViewModel CreateForLotsWaitingScreen(InventorySummary inventorySummary, IVehicleCellViewModelListener listener, IAnalyticsLogger analyticsLogger)
        {
            return new(inventorySummary, listener, analyticsLogger)
            {
                HeaderImage = VehicleCellHeaderImage.Clock,
                HeaderText = FormatHeaderTextForLotsWaitingScreen(inventorySummary),
                ShouldDisplayBorder = false,
                ShouldDisplayTimelineIndicator = false,
            };
        }

        /// <summary>
        /// Fills only the image, description and registration. InventorySummary stays null, which
        /// is why InventoryId uses null-conditional access.
        /// </summary>
        public VehicleCellViewModel(RecommendedVehicle recommendedVehicle)
        {
            ImageLink = recommendedVehicle.ImageUrl.UriEncode() ?? string.Empty;
            VehicleDescription = recommendedVehicle.PrimaryVehicleDescription;
            RegistrationNumber = recommendedVehicle.Vrm;
        }

        public VehicleCellViewModel(InventorySummary inventorySummary, IVehicleCellViewModelListener listener, IAnalyticsLogger analyticsLogger)
        {
            // Assigned first because every later line and both timeline formatters read it.
            InventorySummary = inventorySummary;

            _listenerReference = new WeakReference<IVehicleCellViewModelListener>(listener);

            _analyticsLogger = analyticsLogger;

            UntrackCommand = new RelayCommand(async () => await UntrackTappedAsync());
            NotesCommand = new RelayCommand(NotesTapped);
            EnterSaleCommand = new RelayCommand(EnterSale);

            var masterImage = InventorySummary.LotSummary.MasterImage;
            ImageLink = masterImage?.UriEncode() ?? string.Empty;
            RegistrationNumber = InventorySummary.VehicleSummary.RegistrationNumber;
            // Simulcast and Online lots get a single space instead of a lot number. The space is
            // not empty, so HasLotNumber is true for those channels.
            LotNumber = InventorySummary.SaleSummary.SaleChannel == SaleChannel.Simulcast || InventorySummary.SaleSummary.SaleChannel == SaleChannel.Online ? " " : InventorySummary.LotSummary.LotNumber;
            MissingLotNumberLabel = AppResources.MissingLotNumber;
            HasLotNumber = !string.IsNullOrEmpty(LotNumber);
            VehicleDescription = InventorySummary.VehicleSummary.VehicleDescription;

            CapPriceLabel = AppResources.CapPricesLabel;
            CapPriceValue = InventorySummary.VehicleSummary.CapClean;
            ShouldDisplayCapPrice = !string.IsNullOrEmpty(CapPriceValue);
            MileageLabel = AppResources.MileageLabel;
            // A missing mileage is passed to the formatter as 0, with "-" as the second argument.
            MileageValue = VehicleInformationFormatter.FormatMileage(InventorySummary.VehicleSummary.MileageValue ?? 0, "-");
            MileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(InventorySummary.VehicleSummary.MileageWarranted);

            SaleTypeName = InventorySummary.SaleSummary.SaleTypeName;

            VehicleNote = InventorySummary.LotSummary.LotNote;
            ShouldDisplayNotes = !string.IsNullOrEmpty(VehicleNote);

            // The two timeline strings come as a pair. For example, 3 lots away gives "3" plus the
            // plural label, while "Now" pairs with an empty label.
            TimelineHighlightedSaleInformation = FormatTimelineHighlightedSaleInformation();
            TimelineRegularSaleInformation = FormatTimelineRegularSaleInformation();

            UntrackButtonTitle = AppResources.SwipeUntrackButtonTitle;
            NotesButtonTitle = AppResources.NotesText;
            EnterSaleButtonTitle = AppResources.EnterSale;
        }

        public RelayCommand UntrackCommand { get; private set; }
        public RelayCommand NotesCommand { get; private set; }
        public RelayCommand EnterSaleCommand { get; private set; }

        /// <summary>
        /// Calls the factory on every read instead of caching a status view model.
        /// </summary>
        public TimelineLotStatusViewModel LotStatus => TimelineLotStatusViewModelFactory.CreateFromTimelineLotStatus(InventorySummary.LotSummary.LotStatus);
        public VehicleCellHeaderImage HeaderImage { get; private set; }
        public string HeaderText { get; private set; }
        public string ImageLink { get; private set; }
        public string RegistrationNumber { get; private set; }
        public string LotNumber { get; private set; }
        public string MissingLotNumberLabel { get; private set; }
        public bool HasLotNumber { get; private set; }
        public string VehicleDescription { get; private set; }
        public string CapPriceLabel { get; private set; }
        public string CapPriceValue { get; private set; }
        public bool ShouldDisplayCapPrice { get; private set; }
        public string MileageLabel { get; private set; }
        public string MileageValue { get; private set; }
        public string MileageWarrantyStatus { get; private set; }
        public string SaleTypeName { get; private set; }
        public string VehicleNote { get; private set; }
        public bool ShouldDisplayNotes { get; private set; }
        public string TimelineHighlightedSaleInformation { get; private set; }
        public string TimelineRegularSaleInformation { get; private set; }
        public string UntrackButtonTitle { get; private set; }
        public string NotesButtonTitle { get; private set; }
        public bool ShouldDisplayBorder { get; private set; }
        public bool ShouldDisplayTimelineIndicator { get; private set; }
        public bool ShouldDisplayEnterSale { get; private set; }
        public string EnterSaleButtonTitle { get; private set; }
        public string InventoryId => InventorySummary?.VehicleSummary?.InventoryId ?? string.Empty;

        internal InventorySummary InventorySummary { get; private set; }

        /// <summary>
        /// Returns null once the weakly held listener has been collected, so callers use ?. on it.
        /// </summary>
        private IVehicleCellViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var result);
                return result;
            }
        }

        /// <summary>
        /// Gives "Hall Name (Location)" when a hall name is present, or just "(Location)"
        /// otherwise.
        /// </summary>
        private static string FormatHeaderTextForUpNextScreen(InventorySummary inventorySummary)
        {
            // EXAMPLE FORMAT:
            // Hall Name (Location)

            var headerTextElements = string.Empty;

            if (HasHallName(inventorySummary))
            {
                headerTextElements += $"{inventorySummary.SaleSummary.HallName} ";
            }


            headerTextElements += $"({inventorySummary.SaleSummary.SaleLocation})";

            return headerTextElements;
        }

        private static string FormatHeaderTextForTrackedVehiclesScreen(InventorySummary inventorySummary)
        {
            // EXAMPLE FORMAT (Online Sale):
            // Sale ends 15th Dec, 10:00 Hall Name (Location)

            // EXAMPLE FORMAT (Regular Sale):
            // Tuesday 3rd Dec, 09:00 Hall Name (Location)

            if (inventorySummary.SaleSummary.SaleChannel == SaleChannel.Online ||
                inventorySummary.SaleSummary.SaleChannel == SaleChannel.Simulcast)
            {
                var saleTimeAndLocationInformation = VehicleInformationFormatter.FormatSaleTimeAndLocationInformation(inventorySummary.SaleSummary.SaleEndDate, inventorySummary.SaleSummary.SaleLocation, inventorySummary.SaleSummary.HallName);
                return string.Format(AppResources.SaleEndsMessage, saleTimeAndLocationInformation);
            }

            return VehicleInformationFormatter.FormatSaleTimeAndLocationInformation(inventorySummary.SaleSummary.SaleDate, inventorySummary.SaleSummary.SaleLocation, inventorySummary.SaleSummary.HallName);
        }

        private static string FormatHeaderTextForLotsWaitingScreen(InventorySummary inventorySummary)
        {
            // EXAMPLE FORMAT:
            // 09:00 Hall Name (Location)

            var headerTextElements = string.Empty;

            var saleDateTime = inventorySummary.SaleSummary.SaleDate;
            // The time is added only when the sale date carries a time, so the output may be
            // "09:00 Hall (Location)", "Hall (Location)" or "(Location)".
            if (saleDateTime.HasTimeInformation())
            {
                headerTextElements += $"{VehicleInformationFormatter.FormatSaleTime(saleDateTime)} ";
            }

            if (HasHallName(inventorySummary))
            {
                headerTextElements += $"{inventorySummary.SaleSummary.HallName} ";
            }


            headerTextElements += $"({inventorySummary.SaleSummary.SaleLocation})";            

            return headerTextElements;
        }

        private static bool HasHallName(InventorySummary inventorySummary)
        {
            return !string.IsNullOrEmpty(inventorySummary.SaleSummary.HallName);
        }

        /// <summary>
        /// Sorts rows by the server-supplied SortOrderIndex, not by date or lot number.
        /// </summary>
        public int CompareTo(VehicleCellViewModel other)
        {
            return InventorySummary.SortOrderIndex.CompareTo(other.InventorySummary.SortOrderIndex);
        }

        public async Task UntrackTappedAsync()
        {
            // Logging happens before the listener call, so the untrack is recorded even when no
            // listener is still alive.
            LogUntrackAction(InventorySummary);
            // A missing listener is replaced by a completed task, so the await still finishes
            // normally.
            await (Listener?.OnUntrackTappedAsync(this) ?? Task.CompletedTask);
        }

        private void NotesTapped()
        {
            Listener?.OnNotesTapped(this);
        }

        private void EnterSale()
        {
            Listener?.OnEnterSale(this);
        }

        /// <summary>
        /// Identity is the registration number alone. Two rows for the same vehicle in different
        /// sales count as equal.
        /// </summary>
        public bool Equals(VehicleCellViewModel other)
        {
            return other != null && RegistrationNumber == other.RegistrationNumber;
        }

        public override int GetHashCode()
        {
            // Uses the same field as Equals, so equal rows produce the same hash.
            return RegistrationNumber.GetHashCode();
        }

        private string FormatTimelineHighlightedSaleInformation()
        {
            // With no lots-away advice the highlight is empty and the regular text shows the sale
            // time instead.
            if (!InventorySummary.LotSummary.LotAwayType.HasValue || InventorySummary.LotSummary.LotAwayType == LotAwayType.NoAdvice)
            {
                return string.Empty;
            }

            if (InventorySummary.LotSummary.IsNow)
            {                
                return AppResources.Now;
            }

            // Shows the count as a bare number, for example "3", and the matching label comes from
            // the regular formatter.
            return $"{InventorySummary.LotSummary.LotsAway}";
        }

        private string FormatTimelineRegularSaleInformation()
        {
            if (!InventorySummary.LotSummary.LotAwayType.HasValue || InventorySummary.LotSummary.LotAwayType == LotAwayType.NoAdvice)
            {
                // The label and the sale time sit on separate lines, split by a newline.
                var saleTimeLabel = $"{AppResources.SaleTime}\n{VehicleInformationFormatter.FormatSaleTime(InventorySummary.SaleSummary.SaleDate)}";
                return saleTimeLabel;
            }

            if (InventorySummary.LotSummary.IsNow)
            {
                return string.Empty;
            }

            // Only counts above 1 take the plural label, so a count of 1 reads as the singular
            // form.
            return InventorySummary.LotSummary.LotsAway > 1 ? AppResources.LotsAway : AppResources.LotAway;
        }
    }
}
