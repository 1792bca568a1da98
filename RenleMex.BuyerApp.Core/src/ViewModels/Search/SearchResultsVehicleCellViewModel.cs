/*
 * Turns one search-result vehicle into display text, flags, badges and tap commands for a single
 * row of the results list. The constructor formats most text once from the item, picks up to three
 * carousel images, sorts report items and fills the sale-channel badges. Many other properties
 * read SearchResultsItem each time they are asked. Taps are passed on to a listener held by weak
 * reference, so a cell does not keep its listener alive, and taps do nothing once it has been
 * collected. The note and tracking setters write their values back into the same
 * SearchResultsItem.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class SearchResultsVehicleCellViewModel : ViewModelBase
    {
        /// <summary>
        /// AddSaleChannelImages only ever adds Default, BidNow, BuyNow or EAuction from this enum.
        /// </summary>
        public enum SaleChannelImage
        {
            Default,
            BidNow,
            BuyNow,
            EAuction,
            LiveOnlineBuyNow,
            Online,
            PreBid,
            Live
        }

        /// <summary>
        /// A weak reference, so the cell never extends the listener's lifetime; the Listener
        /// property resolves it again on every access.
        /// </summary>
        private readonly System.WeakReference<ISearchResultsVehicleCellViewModellListener> _listenerReference;
        private string _vehicleNote;
        /// <summary>
        /// Backs the CanExecute check of TrackUntrackCommand; this class never sets it itself.
        /// </summary>
        private bool _trackUntrackRequestInProgress;
        private VehicleTrackingState _vehicleTrackingState;

        /// <summary>
        /// searchResultsItem is dereferenced directly here and in many getters, so it must not be
        /// null, and its Images and ReportUrls lists are assumed non-null too.
        /// </summary>
        public SearchResultsVehicleCellViewModel(SearchResultsItem searchResultsItem, ISearchResultsVehicleCellViewModellListener listener)
        {
            SaleChannelImages = new List<SaleChannelImage>();
            ReportItems = new List<ReportItemViewModel>();
            ImageViewModels = new SmartObservableCollection<VehicleDetailsImageViewModel>();
            SearchResultsItem = searchResultsItem;
            _listenerReference = new System.WeakReference<ISearchResultsVehicleCellViewModellListener>(listener);

            // The command reports it cannot execute while TrackUntrackRequestInProgress is true,
            // which lets other code block repeat taps during a request.
            TrackUntrackCommand = new RelayCommand(
                async () => await TrackUntrackTappedAsync(),
                () => !TrackUntrackRequestInProgress);

            // The link and the analytics value are read at tap time, not at construction.
            MechanicalReportCommand = new RelayCommand(
                () => Listener?.OnMechanicalReportTapped(
                    this,
                    MechanicalReportLink,
                    GetMechReportAnalyticsValue()),
                () => HasMechanicalReport);

            ConditionReportCommand = new RelayCommand(
                () => Listener?.OnConditionReportTapped(
                    this,
                    ConditionReportLink,
                    GetMechReportAnalyticsValue()),
                () => HasConditionReport);

            CarouselImagesCommand = new RelayCommand(
                () => Listener?.OnCarouselImagesTapped(this));

            NoteCommand = new RelayCommand(
                () => Listener?.OnNotesTapped(this));

            HpiTappedCommand = new RelayCommand(
                () => Listener?.OnHpiSpecCheckTapped(this, GetMechReportAnalyticsValue()));

            // Either the battery condition or the EV battery link may be null, and both are passed
            // on as they are.
            ViewEVDetailsCommand = new RelayCommand(() =>
            {
                if (Listener == null)
                    return;

                Listener.OnEVBatteryTapped(this, SearchResultsItem?.AdditionalInformation?.EVBatteryGrade?.Condition, SearchResultsItem?.ReportUrls?.FirstOrDefault(link => link.IsEVBatteryGradeLink()), GetMechReportAnalyticsValue());
            });

            MasterImageLink = searchResultsItem.MasterImageUri.UriEncode();
            Description = searchResultsItem.PrimaryVehicleDescription;
            // A null Make or Model becomes empty in the interpolation, so Make "Ford" with no
            // model gives "Ford " with a trailing space.
            FirstLineDescription = $"{searchResultsItem.Make} {searchResultsItem.Model}";
            // Only non-blank parts are joined: "1.6", "" and "Hatchback" give "1.6 Hatchback". All
            // blank parts give an empty string, which hides the line through
            // ShouldDisplaySecondaryDescription.
            SecondLineDescription = string.Join(" ", new[] { searchResultsItem.EngineCapacity, searchResultsItem.Derivative, searchResultsItem.BodyType }.Where(field => !string.IsNullOrWhiteSpace(field)));
            MileageValue = VehicleInformationFormatter.FormatMileage(searchResultsItem.Mileage, "-");
            MileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(searchResultsItem.MileageWarranted, AppResources.UnknownMileage);
            MileageValueAbbreviated = VehicleInformationFormatter.FormatMileageAbbreviated(searchResultsItem.Mileage, "-");
            MileageWarrantyStatusAbbreviated = VehicleInformationFormatter.FormatAbbreviatedWarrantyStatus(searchResultsItem.MileageWarranted, AppResources.MileageUnknownAbbreviated);
            NumberOfOwners = searchResultsItem.NumberOfOwners;
            CapPriceLabel = AppResources.SearchResultsCapClean;
            CapPriceValue = string.IsNullOrEmpty(searchResultsItem.CapClean) ? "-" : searchResultsItem.CapClean;
            // Null when there is no Hpi data; otherwise one decimal place with a dot in every
            // culture, so a rating of 4 becomes "4.0".
            HpiRating = searchResultsItem.Hpi?.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture);
            HpiValue = MoneyAmountFormatter.FormatMoneyAmount(searchResultsItem.Hpi?.OptionsPrice);
            // Always yields a Grade, even when the item has none.
            Grade = searchResultsItem.Grade.GetNonNullGradeForValue();
            RegistrationNumber = searchResultsItem.Vrm;
            // Goes through the setter, which also writes the same value back into UserNote.
            VehicleNote = searchResultsItem.UserNote;
            // This relies on SearchResultsItem having been assigned above, because
            // IsBidNowBuyNowVehicle reads it. BidNow and BuyNow vehicles show an end time; all
            // others show sale date, location and hall.
            SaleTimeAndLocationInformation = IsBidNowBuyNowVehicle ? VehicleInformationFormatter.FormatSaleEndTimeAndDate(searchResultsItem.SaleEndDate) : VehicleInformationFormatter.FormatSaleTimeAndLocationInformation(searchResultsItem.SaleDate, searchResultsItem.SaleLocation, searchResultsItem.HallName);
            SaleTypeName = searchResultsItem.SaleType;
            // The setter also writes IsTracked back, which leaves it unchanged here.
            VehicleTrackingState = searchResultsItem.IsTracked ? VehicleTrackingState.Tracked : VehicleTrackingState.Untracked;
            // This must run after SearchResultsItem is assigned, because it switches on the item's
            // sale channel.
            AddSaleChannelImages();

            if (searchResultsItem.Assessment?.CategoryMapping?.Any() == true)
            {
                var listOfReportItems = new List<ReportItemViewModel>();
                foreach (var assuredReportCategoryItem in searchResultsItem.Assessment.CategoryMapping)
                {
                    listOfReportItems.Add(new ReportItemViewModel(assuredReportCategoryItem));
                }

                // Sorted by Type so report items appear in a fixed order whatever order the
                // assessment sends.
                ReportItems.AddRange(listOfReportItems.OrderBy(item => item.Type));
            }

            // Takes images at positions 0, 2 and 6 where they exist. One or two images give only
            // the first, three to six give [0, 2], and seven or more give [0, 2, 6], so the
            // carousel never holds more than three.
            var filteredImages = new List<Image>();

            if (searchResultsItem.Images.Any())
            {
                filteredImages.Add(SearchResultsItem.Images[0]);
            }

            if (searchResultsItem.Images.Count >= 3)
            {
                filteredImages.Add(SearchResultsItem.Images[2]);
            }

            if (searchResultsItem.Images.Count >= 7)
            {
                filteredImages.Add(SearchResultsItem.Images[6]);
            }

            // Replaces the collection's whole contents with the picked images.
            ImageViewModels.Reset(filteredImages
                .Select(img => new VehicleDetailsImageViewModel(img)));
        }

        public List<SaleChannelImage> SaleChannelImages { get; }

        public List<ReportItemViewModel> ReportItems { get; }

        public SmartObservableCollection<VehicleDetailsImageViewModel> ImageViewModels { get; }

        public string MasterImageLink { get; }

        public string Description { get; }

        public string FirstLineDescription { get; }

        public string SecondLineDescription { get; }

        public string MileageValue { get; }

        public string MileageWarrantyStatus { get; }

        /// <summary>
        /// Joins the full mileage value with the abbreviated warranty status, separated by a space.
        /// </summary>
        public string MileageValueStatus => MileageValue + " " + MileageWarrantyStatusAbbreviated;

        public string NumberOfOwners { get; }

        public string LogBook => AppResources.LogBookAbbreviated;

        public string ServiceHistory => AppResources.ServiceHistoryAbbreviated;

        public string CapPriceLabel { get; }

        public string CapPriceValue { get; }

        public string HpiLabel => AppResources.HpiSpecButtonTitle;

        public string HpiValue { get; }

        public string HpiRating { get; }

        public bool ShouldDisplayNoLogBookIcon => !SearchResultsItem.LogBookStatus;

        /// <summary>
        /// ToLower makes "No" and "NO" show the icon as well; a null or empty value never does.
        /// </summary>
        public bool ShouldDisplayNoServiceHistoryIcon => !string.IsNullOrEmpty(SearchResultsItem.ServiceHistoryType) && SearchResultsItem.ServiceHistoryType.ToLower() == "no";

        public bool ShouldDisplayOwners => !string.IsNullOrEmpty(SearchResultsItem.NumberOfOwners);

        public bool ShouldDisplayHpiSection => SearchResultsItem.Hpi != null;

        public bool ShouldDisplaySecondaryDescription => !string.IsNullOrEmpty(SecondLineDescription);

        /// <summary>
        /// Replacing this after construction changes the live getters but not the values fixed in
        /// the constructor.
        /// </summary>
        internal SearchResultsItem SearchResultsItem { get; set; }

        public string InventoryId => SearchResultsItem?.InventoryData?.InventoryId ?? string.Empty;

        public Grade Grade { get; }

        /// <summary>
        /// When any part of the chain is null, the extension receives null.
        /// </summary>
        public VehicleDetails.EVBatteryGrade EVBatteryGrade => (SearchResultsItem?.AdditionalInformation?.EVBatteryGrade?.Condition).GetEVBatteryGradeForValue();

        public bool ShouldDisplayEVBatteryGrade => EVBatteryGrade.DisplayEVBatteryGrade(SearchResultsItem?.AdditionalInformation?.EVBatteryGrade?.IsApplicable ?? false);

        public string EVBatteryTitle => AppResources.Battery;

        public string RegistrationNumber { get; }

        /// <summary>
        /// The setter raises no PropertyChanged, including for ShouldDisplayNotes, so views bound
        /// to it are not refreshed by this setter.
        /// </summary>
        public string VehicleNote
        {
            get => _vehicleNote;
            set
            {
                _vehicleNote = value;
                SearchResultsItem.UserNote = value;
            }
        }

        public bool ShouldDisplayNotes => !string.IsNullOrEmpty(VehicleNote);

        public string SaleTimeAndLocationInformation { get; }

        public string SaleTypeName { get; }

        /// <summary>
        /// BidNow and BuyNow vehicles return a single space so that ShouldDisplayLotNumber, which
        /// checks for whitespace, hides the lot number. A missing lot number shows the waiting
        /// text, which is non-blank and so is displayed.
        /// </summary>
        public string LotNumber
        {
            get
            {
                if (IsBidNowBuyNowVehicle)
                {
                    return " ";
                }

                if (string.IsNullOrEmpty(SearchResultsItem.LotNumber))
                {
                    return AppResources.WaitingLotNumber;
                }

                return SearchResultsItem.LotNumber;
            }
        }

        public bool ShouldDisplayLotNumber => !string.IsNullOrWhiteSpace(LotNumber);
        public bool IsRecentlyAdded => SearchResultsItem.IsRecentlyAdded;

        public string RecentlyAddedText => AppResources.RecentlyAdded;

        public string BidNowLabel => AppResources.SaleChannelBidNow;

        public string BuyNowLabel => AppResources.SaleChannelBuyNow;

        /// <summary>
        /// Empty when the item has no buy-now price, which hides it through
        /// ShouldDisplayBuyNowPrice.
        /// </summary>
        public string BuyNowPrice => FormatBuyNowPrice();

        public bool ShouldDisplayBuyNowPrice => !string.IsNullOrEmpty(BuyNowPrice);

        public bool ShouldDisplayBidNowLabel => SearchResultsItem.SaleChannel == SaleChannel.BidNow;

        /// <summary>
        /// A plain property with no change notification.
        /// </summary>
        public int CurrentImage { get; set; }

        public bool ShouldDisplayImagesDotIndicator => ImageViewModels.Count > 1;

        /// <summary>
        /// Set raises PropertyChanged only when the state actually changes, but IsTracked is
        /// written back on every assignment.
        /// </summary>
        public VehicleTrackingState VehicleTrackingState
        {
            get => _vehicleTrackingState;
            set
            {
                Set(ref _vehicleTrackingState, value);
                SearchResultsItem.IsTracked = _vehicleTrackingState == VehicleTrackingState.Tracked;
            }
        }

        public string MechanicalReportTitle => MechanicalReportLink.GetMechanicalReportTitle();

        public string ConditionReportTitle => Grade.Label();

        public string CosmeticGradeTitle => Grade.Type(SearchResultsItem.VehicleType);

        /// <summary>
        /// True only when a condition link exists and its Href passes IsValidUri; this is also the
        /// command's CanExecute.
        /// </summary>
        public bool HasConditionReport => ConditionReportLink?.Href.IsValidUri() == true;

        public bool HasMechanicalReport => MechanicalReportLink?.Href.IsValidUri() == true;

        /// <summary>
        /// Requires one of three report types and a non-empty category mapping, the same mapping
        /// that fills ReportItems in the constructor.
        /// </summary>
        public bool ShouldDisplayMechanicalReportBreakdown => (
            MechanicalReportLink?.Type == ReportType.ReadRecord ||
            MechanicalReportLink?.Type == ReportType.AssuredReport ||
            MechanicalReportLink?.Type == ReportType.Bookmarqueit) &&
                                                              SearchResultsItem?.Assessment?.CategoryMapping?.Any() == true;

        /// <summary>
        /// Falls back to the not-available text when no mechanical link is found.
        /// </summary>
        public string AssuredReportText => MechanicalReportLink?.GetMechanicalReportTitle() ?? AppResources.AssuredReportNotAvailable;

        public RelayCommand CarouselImagesCommand { get; }

        public RelayCommand ViewEVDetailsCommand { get; }

        public RelayCommand ConditionReportCommand { get; }

        public RelayCommand MechanicalReportCommand { get; }

        public RelayCommand NoteCommand { get; }

        public RelayCommand HpiTappedCommand { get; }

        public RelayCommand TrackUntrackCommand { get; }

        /// <summary>
        /// Every assignment raises CanExecuteChanged, even when the value is unchanged, so the
        /// command re-queries its state.
        /// </summary>
        internal bool TrackUntrackRequestInProgress
        {
            get => _trackUntrackRequestInProgress;
            set
            {
                _trackUntrackRequestInProgress = value;
                TrackUntrackCommand.RaiseCanExecuteChanged();
            }
        }

        private string MileageWarrantyStatusAbbreviated { get; }

        private string MileageValueAbbreviated { get; }

        /// <summary>
        /// The first matching link wins; this is re-queried on each access, so ReportUrls must not
        /// be null.
        /// </summary>
        private ReportLink MechanicalReportLink => SearchResultsItem.ReportUrls.FirstOrDefault(link => link.IsMechanicalLink());

        private ReportLink ConditionReportLink => SearchResultsItem.ReportUrls.FirstOrDefault(link => link.IsConditionLink());

        private bool IsBidNowBuyNowVehicle => SearchResultsItem.SaleChannel == SaleChannel.BidNow || SearchResultsItem.SaleChannel == SaleChannel.BuyNow;

        private ISearchResultsVehicleCellViewModellListener Listener
        {
            get
            {
                // TryGetTarget leaves target null once the listener has been collected, and every
                // caller checks for that.
                _listenerReference.TryGetTarget(out var target);
                return target;
            }
        }

        /// <summary>
        /// Internal so it can be awaited directly, not just through the command. It does nothing
        /// without a listener and never touches the in-progress flag.
        /// </summary>
        internal async Task TrackUntrackTappedAsync()
        {
            if (Listener != null)
            {
                await Listener.OnTrackUntrackTappedAsync(this, GetMechReportAnalyticsValue());
            }
        }

        /// <summary>
        /// Returns an empty string when there is no price.
        /// </summary>
        private string FormatBuyNowPrice()
        {
            if (string.IsNullOrEmpty(SearchResultsItem.BuyNowPrice))
            {
                return string.Empty;
            }

            // The first character is dropped before parsing, so "$1500" parses as 1500. If the
            // rest is not a plain integer, such as "1,500", TryParse leaves 0 and zero is what
            // gets formatted.
            int.TryParse(SearchResultsItem.BuyNowPrice.Substring(1), out var buyNowPriceValue);
            return MoneyAmountFormatter.FormatMoneyAmount(buyNowPriceValue);
        }

        private string GetMechReportAnalyticsValue()
        {
            // This value goes with most listener callbacks and is derived from the assessment
            // together with the current mechanical link.
            return SearchResultsItem.Assessment.GetAnalyticsColor(MechanicalReportLink);
        }

        /// <summary>
        /// Each vehicle gets exactly one channel badge, plus a BuyNow badge when it has a buy-now
        /// price.
        /// </summary>
        private void AddSaleChannelImages()
        {
            switch (SearchResultsItem.SaleChannel)
            {
                // Returns early so a BuyNow-channel vehicle never gets a second BuyNow badge from
                // the price check below. A BidNow vehicle with a price gets [BidNow, BuyNow].
                case SaleChannel.BuyNow:
                    SaleChannelImages.Add(SaleChannelImage.BuyNow);
                    return;
                case SaleChannel.BidNow:
                    SaleChannelImages.Add(SaleChannelImage.BidNow);
                    break;
                case SaleChannel.EAuction:
                    SaleChannelImages.Add(SaleChannelImage.EAuction);
                    break;
                default:
                    SaleChannelImages.Add(SaleChannelImage.Default);
                    break;
            }

            if (!string.IsNullOrEmpty(SearchResultsItem.BuyNowPrice))
            {
                SaleChannelImages.Add(SaleChannelImage.BuyNow);
            }
        }

        /// <summary>
        /// This is the contract the hosting screen implements to receive this cell's taps. The Link
        /// parameters receive the ReportLink values found on the item.
        /// </summary>
        public interface ISearchResultsVehicleCellViewModellListener
        {
            Task OnTrackUntrackTappedAsync(SearchResultsVehicleCellViewModel viewModel, string mechReportAnalyticsValue);

            void OnNotesTapped(SearchResultsVehicleCellViewModel viewModel);

            void OnMechanicalReportTapped(SearchResultsVehicleCellViewModel viewModel, Link link, string mechReportAnalyticsValue);

            void OnConditionReportTapped(SearchResultsVehicleCellViewModel viewModel, Link link, string mechReportAnalyticsValue);

            void OnHpiSpecCheckTapped(SearchResultsVehicleCellViewModel viewModel, string mechReportAnalyticsValue);

            void OnEVBatteryTapped(SearchResultsVehicleCellViewModel viewModel, decimal? evBatteryGrade, Link evBatteryLink, string mechReportAnalyticsValue);

            void OnCarouselImagesTapped(SearchResultsVehicleCellViewModel viewModel);
        }
    }
}
