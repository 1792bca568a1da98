/*
 * Keeps the vehicle details screen's tracking, equipment, advisory, image, note, ownership and
 * proxy-bidding state in step with the loaded inventory data and with tracking events.
 * TrackOrUntrackVehicleAsync only logs and calls the tracking service, while the six Track/Untrack
 * handlers move the in-progress flag, button title and VehicleTrackingState. Those handlers ignore
 * events whose registration number is not this screen's. The Update* section methods rebuild bound
 * collections from InventoryDetails and raise change notifications, so they need InventoryDetails
 * set first. Proxy-bidding values come from _proxyBiddingInfo, with money amounts divided by
 * CurrencyMultiplier before formatting.
 */
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public partial class VehicleDetailsViewModel : ViewModelBase, ISafeDisposable, BidConfirmationViewModel.IBidConfirmationListener, OpenInvoiceViewModel.IViewInvoiceViewModelListener,
        EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener, BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener, BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        #region Saved Vehicles

        public string TrackUntrackButtonTitle
        {
            get => _trackUntrackButtonTitle;
            internal set => Set(ref _trackUntrackButtonTitle, value);
        }

        public RelayCommand TrackUntrackCommand { get; private set; }

        public bool TrackUntrackRequestInProgress
        {
            get => _trackUntrackRequestInProgress;
            // Writes the field directly, so no PropertyChanged is raised for this property; only
            // the command's CanExecuteChanged fires, so bound controls re-query whether
            // TrackUntrackCommand can run.
            private set
            {
                _trackUntrackRequestInProgress = value;
                TrackUntrackCommand.RaiseCanExecuteChanged();
            }
        }

        public VehicleTrackingState VehicleTrackingState
        {
            get => _vehicleTrackingState;
            internal set
            {
                // The title is assigned before and apart from Set's equality check, so assigning
                // the same state again still restores the title. UntrackError relies on this:
                // after UntrackTriggered shows the untracking title, setting Tracked again brings
                // back the untrack title.
                TrackUntrackButtonTitle = value == VehicleTrackingState.Tracked
                    ? AppResources.VehicleDetailsUntrackButtonTitle
                    : AppResources.VehicleDetailsTrackButtonTitle;
                Set(ref _vehicleTrackingState, value);
            }
        }

        /// <summary>
        /// Chooses untrack or track from the current state but changes no state itself; the screen
        /// updates only through the event handlers below. Untracking also sends SaleCode, tracking
        /// does not. The listed API failures are caught and dropped, so callers never see them.
        /// </summary>
        public async Task TrackOrUntrackVehicleAsync()
        {
            if (VehicleTrackingState == VehicleTrackingState.Tracked)
            {
                try
                {
                    // The analytics event is logged before the request, so it is recorded even
                    // when the request then fails.
                    LogUntrackAction();
                    await _trackingService.UntrackVehicleAsync(Input.RegistrationNumber, Input.SaleCode, InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (ApiException)
                {
                }
            }
            else
            {
                try
                {
                    LogTrackAction();
                    await _trackingService.TrackVehicleAsync(Input.RegistrationNumber, InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (VehicleNotInAuctionViewException)
                {
                }
                catch (VehicleNotInPhysicalOrLiveOnlineSaleException)
                {
                }
                catch (ApiException)
                {
                }
            }
        }

        /// <summary>
        /// Only the tracked flag is read here; the setter above also refreshes the button title
        /// from it.
        /// </summary>
        private void SetDescriptionInventoryDetails(InventoryDetails inventoryDetails)
        {
            VehicleTrackingState = inventoryDetails.VehicleDetails.IsTracked
                ? VehicleTrackingState.Tracked
                : VehicleTrackingState.Untracked;
        }

        private void UntrackTriggered(object sender, UntrackEventArgs e)
        {
            // Events for any other vehicle are ignored, so a screen only reacts to its own
            // registration number.
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = true;
                TrackUntrackButtonTitle = AppResources.VehicleDetailsUntrackingButtonTitle;
            }
        }

        private void UntrackSuccessful(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Untracked;
            }
        }

        /// <summary>
        /// A failed untrack leaves the vehicle tracked, so the state returns to Tracked and the
        /// title to the untrack label.
        /// </summary>
        private void UntrackError(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Tracked;
            }
        }

        private void TrackTriggered(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = true;
                TrackUntrackButtonTitle = AppResources.VehicleDetailsTrackingButtonTitle;
            }
        }

        private void TrackSuccessful(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Tracked;
            }
        }

        /// <summary>
        /// A failed track returns the state to Untracked, which also replaces the in-progress
        /// tracking title.
        /// </summary>
        private void TrackError(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Untracked;
            }
        }
        #endregion

        #region Equipment

        public string EquipmentSectionTitle => AppResources.EquipmentSectionTitle;

        public string NoEquipmentDetails => AppResources.NoEquipmentDetails;

        /// <summary>
        /// True whenever the advisory list exists, even if it is empty; the empty case is shown
        /// through ShouldDisplayNoAdvisoryItemsText.
        /// </summary>
        public bool ShouldDisplayAdvisoryItems => _inventoryDetails?.VehicleDetails?.AdditionalInformation?.AdvisoryItems != null;

        public string AdvisoryItemsTitle => AppResources.AdvisoryItemsTitle;

        public string NoAdvisoryItemsDetails => AppResources.NoAdvisoryItemsDetails;

        public bool ShouldDisplayNoEquipmentText
        {
            get => _shouldDisplayNoEquipment;
            private set => Set(ref _shouldDisplayNoEquipment, value);
        }

        public bool ShouldDisplayNoAdvisoryItemsText
        {
            get => _shouldDisplayNoAdvisoryItems;
            private set => Set(ref _shouldDisplayNoAdvisoryItems, value);
        }

        private void UpdateEquipmentSection()
        {
            UpdateEquipmentItems();
            UpdateAdvisoryItems();
        }

        private void UpdateEquipmentItems()
        {
            // A missing VehicleDetails or EquipmentItems gives an empty list, but InventoryDetails
            // itself is dereferenced without a null check.
            var equipmentDisplayingList = InventoryDetails.VehicleDetails?.EquipmentItems
                ?.Select(equipmentEntry => new VehicleDetailsElementViewModel(equipmentEntry.Name))?.ToList() ??
                                          new List<VehicleDetailsElementViewModel>();
            
            // When the list is empty only the flag changes; EquipmentItemsEntries is not reset and
            // keeps whatever it held before.
            if (equipmentDisplayingList.Count == 0)
            {
                ShouldDisplayNoEquipmentText = true;
            }
            else
            {
                ShouldDisplayNoEquipmentText = false;
                EquipmentItemsEntries.Reset(equipmentDisplayingList);
            }
            
            // Raised in both branches so the view re-reads the collection after each update.
            RaisePropertyChanged(nameof(EquipmentItemsEntries));
        }

        private void UpdateAdvisoryItems()
        {
            // Each advisory item maps to an element view model by its Name, the same way as
            // equipment; null anywhere along the chain yields an empty list.
            var advisoryItemsDisplayingList = (InventoryDetails.VehicleDetails?.AdditionalInformation?.AdvisoryItems
                ?.Select(equipmentEntry => new VehicleDetailsElementViewModel(equipmentEntry.Name))?.ToList() ??
                                              new List<VehicleDetailsElementViewModel>());
            
            // An empty list sets the no-advisory flag and leaves AdvisoryItemsEntries unchanged.
            if (advisoryItemsDisplayingList.Count == 0)
            {
                ShouldDisplayNoAdvisoryItemsText = true;
            }
            else
            {
                ShouldDisplayNoAdvisoryItemsText = false;
                AdvisoryItemsEntries.Reset(advisoryItemsDisplayingList);
            }
            
            RaisePropertyChanged(nameof(AdvisoryItemsEntries));
        }

        #endregion

        #region Images

        public string RegistrationNumber => _input.RegistrationNumber;

        /// <summary>
        /// Shows a one-based position padded with spaces, e.g. index 2 of 5 images gives " 3/5 ".
        /// </summary>
        public string ImageIndexLabel => $" {CurrentlyVisibleImage + 1}/{ImageViewModels.Count} ";

        public int CurrentlyVisibleImage
        {
            get => _currentlyVisibleImage;
            set => UpdateCurrentlyVisibleImage(value);
        }

        public bool ShouldDisplayImageIndexLabel => ImageViewModels.Count > 1;
        
        /// <summary>
        /// Takes the first NumberOfImagesToPrefetch image URIs in gallery order; with fewer images,
        /// all of them are returned.
        /// </summary>
        public List<string> PrefetchImageUrls => ImageViewModels.Take(NumberOfImagesToPrefetch).Select(vm => vm.VehicleDetailsUri).ToList();

        public string MissingLotNumberLabel => AppResources.MissingLotNumber;

        /// <summary>
        /// Prefers the lot number from the loaded lot details and falls back to the one passed in
        /// Input when that is null or empty.
        /// </summary>
        public string LotNumberValue => !string.IsNullOrEmpty(InventoryDetails?.LotDetails?.LotNumber) ? InventoryDetails?.LotDetails?.LotNumber : Input.LotNumber;

        /// <summary>
        /// Null when ReportLinks is null or has no link whose Rel is "aidamagereporturl";
        /// HasAiImagesReportLink depends on this.
        /// </summary>
        public ReportLink AiImagesReportLink => ReportLinks?.FirstOrDefault(link => link.Rel == "aidamagereporturl");

        public string AiImagesReportMessage => AppResources.AiImagesReportBannerMessage;

        public string AiImagesReportButtonText => AppResources.AiImagesReportButtonTitle;

        public bool HasAiImagesReportLink => AiImagesReportLink != null;
        
        /// <summary>
        /// Empty when no details are loaded or the sale channel is Trade or PhysicalAndOnline;
        /// otherwise the lot number, or the missing-lot label when there is none. SaleDetails is
        /// read without a null check.
        /// </summary>
        public string DisplayedLotNumberValue => InventoryDetails == null ||
                                                 InventoryDetails.SaleDetails.SaleChannel ==
                                                 SaleChannel.Trade
                                                 || InventoryDetails.SaleDetails.SaleChannel == SaleChannel.PhysicalAndOnline ? string.Empty : 
            (!HasLotNumber ?
                MissingLotNumberLabel : LotNumberValue);
        
        public bool HasLotNumber => !string.IsNullOrEmpty(LotNumberValue);

        public RelayCommand AiImagesReportCommand { get; }

        public RelayCommand<VehicleDetailsImageViewModel> ImageTappedCommand { get; }

        /// <summary>
        /// Lot details must be loaded, because LotDetails.Images is dereferenced directly.
        /// </summary>
        private void UpdateImagesSection()
        {
            RaisePropertyChanged(nameof(HasLotNumber));
            AddImages(InventoryDetails.LotDetails.Images);
        }

        private void AddImages(List<Image> images)
        {
            // Images with a null or empty URI are dropped before view models are built.
            var list = images.Where(image => !string.IsNullOrEmpty(image.ImageUri))
                .Select(image => (new VehicleDetailsImageViewModel(image))).ToList();

            // With no usable images the gallery is not reset, so earlier images and labels stay as
            // they were.
            if (list.Any())
            {
                // Only the first image is flagged for a forced refresh.
                list[0].ShouldForceRefreshImage = true;
                ImageViewModels.Reset(list);
                RaisePropertyChanged(nameof(ImageIndexLabel));
                RaisePropertyChanged(nameof(ShouldDisplayImageIndexLabel));
            }
        }

        /// <summary>
        /// Any index outside the gallery falls back to the first image, e.g. with 5 images both 7
        /// and -1 become 0.
        /// </summary>
        private void DismissImageGallery(int index)
        {
            if (index < ImageViewModels.Count && index >= 0)
            {
                UpdateCurrentlyVisibleImage(index);
            }
            else
            {
                UpdateCurrentlyVisibleImage(0);
            }
        }

        /// <summary>
        /// IndexOf returns -1 for an image not in the gallery, in which case no navigation happens;
        /// otherwise the full image list and the tapped index are passed on.
        /// </summary>
        private void OnImageTapped(VehicleDetailsImageViewModel image)
        {
            int imageIndex = ImageViewModels.IndexOf(image);
            var images = ImageViewModels.Select(vm => vm.Image).ToList();
            if (imageIndex >= 0)
            {
                NavigationService?.NavigateToImageGallery(new VehicleImageGalleryInput(ScreenName, imageIndex, images, _input));
            }
        }

        private void UpdateCurrentlyVisibleImage(int index)
        {
            // Records the one-based position before Set, so it is recorded even when the index
            // does not change, e.g. index 0 adds 1.
            _viewedImages.Add(index + 1);
            // Set returns true only when the value changed, so the label is re-raised only then.
            if (Set(ref _currentlyVisibleImage, index))
            {
                RaisePropertyChanged(nameof(ImageIndexLabel));
            }
        }

        #endregion

        #region Notes

        public RelayCommand NotesCommand { get; private set; }

        /// <summary>
        /// Outside the post-sale view the title is always the note title; after the sale it
        /// switches to the no-note title when no note exists.
        /// </summary>
        public string NoteLabel
        {
            get
            {
                if (!IsVdpPostSale)
                {
                    return AppResources.VehicleNoteTitle;
                }

                return HasNote ? AppResources.VehicleNoteTitle : AppResources.NoVehicleNoteTitle;
            }
        }

        public string Note
        {
            get => _noteText;
            // AddEditButtonTitle and HasNote depend on the text, so they are raised after every
            // assignment, even an unchanged one.
            set
            {
                Set(ref _noteText, value);
                RaisePropertyChanged(nameof(AddEditButtonTitle));
                RaisePropertyChanged(nameof(HasNote));
            }
        }

        public bool HasNote => !string.IsNullOrEmpty(Note);

        public string AddEditButtonTitle => HasNote ? AppResources.Edit : AppResources.Add;

        #endregion

        #region Ownership
        
        public string OwnershipSectionTitle => AppResources.VehicleDetailsOwnershipSectionTitle;
        
        /// <summary>
        /// Builds exactly four entries in a fixed order, each looked up in VehicleDescriptionItems
        /// by its key with a resource label passed alongside; VehicleDetails must not be null.
        /// </summary>
        private void UpdateOwnershipSection()
        {
            var dateOfRegistration = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.DateOfRegistration,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("DateRegistered",
                    AppResources.DateOfRegistration));
            var logBook = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.LogBook,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault(
                    "LogBookStatusIndicator", AppResources.LogBook));
            var numberOfOwners = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.NumberOfOwners,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("NumberOfOwners",
                    AppResources.NumberOfOwners));
            var vatType = new VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel.VatType,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("VATType",
                    AppResources.VatType));

            OwnershipEntries.Reset(new List<VehicleDetailsElementViewModel>
                { dateOfRegistration, logBook, numberOfOwners, vatType });
            RaisePropertyChanged(nameof(OwnershipEntries));
        }

        #endregion
        
        #region Proxy Bidding

        public BidInputViewModel ProxyBiddingBidInputViewModel { get; }

        public string LoadingTitle => AppResources.BiddingInfoLoadingTitle;

        public string LoadingMessage => AppResources.BiddingInfoLoadingSubtitle;

        public RelayCommand ProxyBidCommand { get; }

        public RelayCommand DeleteProxyBidCommand { get; }

        public RelayCommand ErrorStateRetryCommand { get; }

        public bool ShouldDisplayRetryMessageOnErrorState
        {
            get => _shouldDisplayRetryMessageOnErrorState;
            private set => Set(ref _shouldDisplayRetryMessageOnErrorState, value);
        }

        public string ErrorStateActionButtonTitle => AppResources.TryAgain;

        public string ErrorStateMessage
        {
            get => _errorStateMessage;
            private set => Set(ref _errorStateMessage, value);
        }

        public string ProxyBidTooLowErrorMessage => AppResources.ProxyBidTooLowErrorMessage;

        public string ProxyBiddingSectionTitle => AppResources.BuyingOptionsTitle;

        public string ProxyBidTitle => AppResources.ProxyBidTitle;

        /// <summary>
        /// With no placed bid the no-bid text is shown; otherwise the stored amount is divided by
        /// CurrencyMultiplier, e.g. 150000 with a multiplier of 100 formats as 1500. A null amount
        /// stays null through the lifted arithmetic.
        /// </summary>
        public string ProxyBidStatus =>
            !HasPlacedProxyBid
                ? AppResources.ProxyBidStatusNoBid
                : string.Format(AppResources.ProxyBidStatusCurrentBid,
                    MoneyAmountFormatter.FormatMoneyAmount(_proxyBiddingInfo?.ProxyBid?.Amount / CurrencyMultiplier));

        public string IncrementLabel =>
            string.Format(AppResources.BidNowIncrementLabel,
                MoneyAmountFormatter.FormatMoneyAmount(_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier));

        public string ProxyBidButtonTitle => GetProxyBidButtonTitle();

        /// <summary>
        /// True only when bidding info is loaded and explicitly forbids bidding; missing info gives
        /// false.
        /// </summary>
        public bool UserHasNoBuyingRights => _proxyBiddingInfo?.UserCanPlaceBid == false;

        public string MyCurrentProxyBid =>
            MoneyAmountFormatter.FormatMoneyAmount(_proxyBiddingInfo?.ProxyBid?.Amount / CurrencyMultiplier);

        public bool ShouldDisplayBidWarningMessage => !string.IsNullOrEmpty(ProxyBiddingBidWarningText);

        public bool ShouldDisplayDeleteProxyBidButton => HasPlacedProxyBid;

        /// <summary>
        /// True only when a proxy bid exists and its status is Suspended.
        /// </summary>
        public bool HasSuspendedBid => _proxyBiddingInfo?.ProxyBid != null &&
                                       _proxyBiddingInfo?.ProxyBid?.ProxyBidStatus == RenleMex.BuyerApp.Api.Data.BuyerApi.ProxyBidStatus.Suspended;

        public bool HasPlacedProxyBid
        {
            get => _hasPlacedProxyBid;
            // The delete button, status text and button title all depend on this flag, so each is
            // raised after every assignment.
            private set
            {
                Set(ref _hasPlacedProxyBid, value);
                RaisePropertyChanged(nameof(ShouldDisplayDeleteProxyBidButton));
                RaisePropertyChanged(nameof(ProxyBidStatus));
                RaisePropertyChanged(nameof(ProxyBidButtonTitle));
            }
        }

        /// <summary>
        /// A bid is valid only when it is an exact multiple of the increment, e.g. increment 5000
        /// with multiplier 100 gives 50, so 150 is valid and 120 is not. A null bid or increment
        /// yields a null remainder, which compares unequal to zero and so counts as invalid. A zero
        /// increment throws DivideByZeroException.
        /// </summary>
        public bool InvalidBid => MyMaxProxyBidAmount % (decimal?)(_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier) !=
                                  (decimal)0;

        public bool ShouldDisplayVehicleNotFoundError
        {
            get => _shouldDisplayVehicleNotFoundError;
            private set => Set(ref _shouldDisplayVehicleNotFoundError, value);
        }

        public string ProxyBiddingBidWarningText
        {
            get => _proxyBiddingBidWarningText;
            // ShouldDisplayBidWarningMessage is derived from this text, so it is raised on every
            // assignment.
            private set
            {
                Set(ref _proxyBiddingBidWarningText, value);
                RaisePropertyChanged(nameof(ShouldDisplayBidWarningMessage));
            }
        }
        #endregion
    }
}
