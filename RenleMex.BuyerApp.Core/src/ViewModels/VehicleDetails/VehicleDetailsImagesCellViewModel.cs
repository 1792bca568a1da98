/*
 * Backs the image and video header cell used by the vehicle details, purchase details and live
 * sale lists. The gallery always starts with one entry, the master image or a placeholder with an
 * empty URI, and AddImages can replace it later. Changes to the visible index and image taps are
 * passed to the listener. Only the live-sale factory supplies a video service; each state it
 * publishes passes through the VideoInformationState setter, which sets the error text and player
 * view state and raises VideoInformationChanged so the view can run SubscribeScript. SafeDispose
 * ends that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsImagesCellViewModel : 
        ViewModelBase,
        IVehicleDetailsCellViewModel,
        IPurchaseDetailsCellViewModel,
        ILiveSaleCellViewModel,
        ISafeDisposable
    {
        /// <summary>
        /// PrefetchImageUrls returns at most this many leading image URIs.
        /// </summary>
        private const int NumberOfImagesToPrefetch = 9;

        public event EventHandler NextLotInProgress;
        public event EventHandler VideoInformationChanged;

        private VideoInformationState _videoInformationUIInfo;

        /// <summary>
        /// Implemented by the owning screen, which handles taps and swipes and decides whether
        /// video may be shown at all.
        /// </summary>
        public interface IImageCellViewModelListener
        {
            public bool CanDisplayVideo { get; }

            public void OnImageTapped(VehicleDetailsImageViewModel image);

            public void OnImageSwiped(int imageIndex);
        }

        private VehicleDetailsViewInput _input;
        private int _currentlyVisibleImage;
        private bool _shouldDisplayVideo;
        private bool _videoPlaying;
        private IDisposable _videoInformationSubscription;
        private IVideoInformationService _videoInformationService;
        private IAnalyticsLogger _analyticsLogger;
        private IImageCellViewModelListener _imageCellViewModelListener;

        /// <summary>
        /// Builds analytics parameters for a zero-based index that must be inside ImageViewModels;
        /// ImageNo is one-based, so index 0 is reported as "1".
        /// </summary>
        private Dictionary<string, string> CreateImageViewParameters(int imageIndex)
        {
            return new Dictionary<string, string>
            {
                { "ImageNo", (imageIndex+1).ToString() },
                { "VRM", _input.RegistrationNumber },
                { "vehicle-type", _input.VehicleType },
                { "SaleCode", _input.SaleCode },
                { "LotNumber", _input.LotNumber },
                { "ImageType", ImageViewModels[imageIndex].ImageTypeForAnalytics }
            };
        }
        private bool _shouldDisplayVideoUnavailable = true;
        public SmartObservableCollection<VehicleDetailsImageViewModel> ImageViewModels { get; } = new SmartObservableCollection<VehicleDetailsImageViewModel>();
        public ViewState VideoPlayerViewState { get; set; } = new ViewState();

        internal VehicleDetailsImagesCellViewModel(
            VehicleDetailsViewInput input,
            IAnalyticsLogger analyticsLogger,
            IVideoInformationService videoInformationService,
            IImageCellViewModelListener imageCellListener)
        {
            _input = input;
            _videoInformationService = videoInformationService;
            _analyticsLogger = analyticsLogger;
            _imageCellViewModelListener = imageCellListener;

            // The null-conditional operators mean a null service, as passed by
            // CreateForVehicleDetails, leaves the subscription null and no video state ever
            // arrives.
            _videoInformationSubscription = _videoInformationService
                ?.VideoInformationObservable
                ?.Subscribe((state) => VideoInformationState = state);

            // The listener must not be null, because the method group is bound to it here.
            ImageTappedCommand = new RelayCommand<VehicleDetailsImageViewModel>(_imageCellViewModelListener.OnImageTapped);
            VideoRetryCommand = new RelayCommand(OnVideoRetryPressed);

            // Keeps the gallery from starting empty; the placeholder's view model gets an empty
            // VehicleDetailsUri.
            var image = input.MasterImage ?? Image.CreateMasterImageForUri(string.Empty);
            ImageViewModels.Add(new VehicleDetailsImageViewModel(image));
        }

        public VehicleDetailsCellType Type => VehicleDetailsCellType.Images;

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Image;

        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.Images;

        public string RegistrationNumber => _input.RegistrationNumber;

        /// <summary>
        /// For example, index 2 of 5 images gives " 3/5 ", with padding spaces on both sides.
        /// </summary>
        public string ImageIndexLabel => $" {CurrentlyVisibleImage + 1}/{ImageViewModels.Count} ";

        public bool VideoPlaying
        {
            get
            {
                return _videoPlaying;
            }
            set
            {
                Set(ref _videoPlaying, value);
            }
        }

        public int CurrentlyVisibleImage
        {
            get { return _currentlyVisibleImage; }
            set { UpdateCurrentlyVisibleImage(value); }
        }

        public bool ShouldDisplayVideo
        {
            get
            {
                // The stored flag is gated by the listener on every read, so this can read false
                // even after being set to true.
                return CanDisplayVideo && _shouldDisplayVideo;
            }

            private set
            {
                Set(ref _shouldDisplayVideo, value);
            }
        }

        public bool ShouldDisplayVideoUnavailable
        {
            get
            {
                return _shouldDisplayVideoUnavailable;
            }

            private set
            {
                Set(ref _shouldDisplayVideoUnavailable, value);
            }
        }

        /// <summary>
        /// Shown only while the video is hidden and there are two or more images.
        /// </summary>
        public bool ShouldDisplayImageIndexLabel => !ShouldDisplayVideo && ImageViewModels.Count > 1;

        /// <summary>
        /// Uses the in-hall message only for ProviderNotSupportedException; any other state,
        /// including no state yet, gets the generic message.
        /// </summary>
        public string VideoPlayerNoContentMessage => VideoInformationState?.Exception is ProviderNotSupportedException ? AppResources.UnavailableVideoFeedInHallMessage: AppResources.UnavailableVideoFeedMessage;

        public string VideoPlayerErrorMessage { get; private set; }

        public string VideoPlayerTryAgainButtonText => AppResources.TryAgain;

        /// <summary>
        /// With 12 images this gives the first 9 URIs; with fewer images it gives all of them.
        /// </summary>
        public List<string> PrefetchImageUrls => ImageViewModels.Take(NumberOfImagesToPrefetch).Select(vm => vm.Image.ImageUri).ToList();

        public string MissingLotNumberLabel => AppResources.MissingLotNumber;

        public string LotNumberValue { get; private set; }

        public bool HasLotNumber => _input.HasLotNumber;

        public RelayCommand<VehicleDetailsImageViewModel> ImageTappedCommand { get; }
        /// <summary>
        /// Reads false when there is no listener.
        /// </summary>
        public bool CanDisplayVideo => _imageCellViewModelListener?.CanDisplayVideo ?? false;
        public VideoInformationState VideoInformationState
        {
            get => _videoInformationUIInfo;
            internal set
            {
                // Stores the value first, because the checks and GetPlayerState below read it back
                // through the property.
                Set(ref _videoInformationUIInfo, value);

                // Other exceptions leave the previous error message unchanged.
                if (VideoInformationState?.Exception is VideoInformationException)
                {
                    VideoPlayerErrorMessage = AppResources.UnavailableVideoFeedMessage;
                }
                if (VideoInformationState?.Exception is PlayerDisconnectedException)
                {
                    VideoPlayerErrorMessage = AppResources.VideoFeedConnectionLostMessage;
                }

                VideoPlayerViewState.CurrentState = GetPlayerState();
                RaisePropertyChanged(nameof(VideoPlayerNoContentMessage));

                // Raised only when usable video details are present, not for errors or a null
                // state, so handlers can build SubscribeScript.
                if (value?.VideoInformation != null)
                {
                    this.VideoInformationChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public RelayCommand VideoRetryCommand { get; }

        public string SubscribeScript
        {
            get
            {
                // Throws if no state or no VideoInformation has arrived yet, so read it only after
                // VideoInformationChanged. Each value is inserted unchanged as a double-quoted
                // script argument.
                var info = VideoInformationState.VideoInformation;

                return $@"subscribe(""{info.ShortName}"", ""{info.Version}"", ""{info.StreamName}"", ""{info.AccessToken}"", ""{info.Provider}"", ""{info.EdgeHost}"", ""{info.Jwt}"", ""{info.WsUrl}"" );";
            }
        }

        public string ResumeScript => "resume();";
        public string PauseScript => "pause();";
        public string UnsubscribeScript => "unsubscribe();";

        /// <summary>
        /// Passes no video service, so no video state arrives here. The lot number is left blank
        /// for the InLive and OnlineLive sale channels.
        /// </summary>
        public static VehicleDetailsImagesCellViewModel CreateForVehicleDetails(
            VehicleDetailsViewInput input,
            IAnalyticsLogger analyticsLogger,
            IImageCellViewModelListener imageCellListener)
        {
            return new VehicleDetailsImagesCellViewModel(input, analyticsLogger, null, imageCellListener)
            {
                LotNumberValue = (input.SaleChannel == Api.Data.BuyerApi.SaleChannel.InLive || input.SaleChannel == Api.Data.BuyerApi.SaleChannel.OnlineLive) ? string.Empty : input.LotNumber
            };
        }

        /// <summary>
        /// Sets the initial video flags through the private setters in the object initializer,
        /// which runs after the constructor has subscribed.
        /// </summary>
        public static VehicleDetailsImagesCellViewModel CreateForLiveSale(
            VehicleDetailsViewInput input,
            IAnalyticsLogger analyticsLogger,
            bool shouldDisplayVideo,
            bool videoPlaying,
            IVideoInformationService videoInformationService,
            IImageCellViewModelListener imageCellListener)
        {
            return new VehicleDetailsImagesCellViewModel(input, analyticsLogger, videoInformationService, imageCellListener)
            {
                ShouldDisplayVideo = shouldDisplayVideo,
                LotNumberValue = input.LotNumber,
                VideoPlaying = videoPlaying
            };
        }

        /// <summary>
        /// Ends the video state subscription; does nothing when none was made.
        /// </summary>
        public void SafeDispose()
        {
            _videoInformationSubscription?.Dispose();
        }

        public void ToggleVideo()
        {
            // Does nothing unless video can be shown. The image index label is a computed
            // property, so its change is raised by hand here.
            if (CanDisplayVideo)
            {
                ShouldDisplayVideo = !ShouldDisplayVideo;
                RaisePropertyChanged(nameof(ShouldDisplayImageIndexLabel));
            }
        }

        public void OnPlaybackStarted()
        {
            VideoPlaying = true;
        }

        public void OnPlayerDisconnected()
        {
            // Tells the service first, then marks playback stopped; this needs the service passed
            // to the live-sale factory.
            _videoInformationService.OnPlayerDisconnected();
            VideoPlaying = false;
        }

        public void OnStreamInactive()
        {
            // Forces NoContent whatever the latest video state is; OnStreamActive works the player
            // state out again from that state.
            VideoPlayerViewState.CurrentState = ViewState.State.NoContent;
        }

        public void OnStreamActive()
        {
            VideoPlayerViewState.CurrentState = GetPlayerState();
        }

        public void OnFetchNextVehicleDetails()
        {
            NextLotInProgress?.Invoke(this, new EventArgs());
        }

        internal void OnImageGalleryDismissed(int lastVisibleImage)
        {
            // An out-of-range index, such as -1 or Count, falls back to the first image.
            if (lastVisibleImage < ImageViewModels.Count && lastVisibleImage >= 0)
            {
                UpdateCurrentlyVisibleImage(lastVisibleImage);
            }
            else
            {
                UpdateCurrentlyVisibleImage(0);
            }
        }

        internal void AddImages(List<Image> images)
        {
            // Only images with a URI are kept. If none are left, the current gallery, such as the
            // master placeholder, stays as it is, and CurrentlyVisibleImage is never adjusted
            // here.
            var imagesWithUri = images.Where(image => !string.IsNullOrEmpty(image.ImageUri));

            var imageViewsModels = imagesWithUri.Select(image => new VehicleDetailsImageViewModel(image)).ToList();

            if (imageViewsModels.Any())
            {
                ImageViewModels.Reset(imageViewsModels);

                RaisePropertyChanged(nameof(ImageIndexLabel));
                RaisePropertyChanged(nameof(ShouldDisplayImageIndexLabel));
            }
        }

        private void UpdateCurrentlyVisibleImage(int value)
        {
            // Set returns true only when the value really changes, so assigning 3 while already at
            // 3 neither raises the label change nor notifies the listener.
            if (Set(ref _currentlyVisibleImage, value))
            {
                RaisePropertyChanged(nameof(ImageIndexLabel));
                _imageCellViewModelListener.OnImageSwiped(value);
            }
        }

        private void OnVideoRetryPressed()
        {
            // The new state, or its error, comes back through the subscription, not from this
            // call.
            _videoInformationService.UpdateVideoInformationAsync(null);
        }

        /// <summary>
        /// ProviderNotSupportedException is checked before the general exception test, so it yields
        /// NoContent rather than Error. A null state means Loading.
        /// </summary>
        private ViewState.State GetPlayerState()
        {
            if (VideoInformationState == null)
                return ViewState.State.Loading;

            if (VideoInformationState.Exception is ProviderNotSupportedException)
                return ViewState.State.NoContent;

            if (VideoInformationState.Exception != null)
                return ViewState.State.Error;

            return ViewState.State.Content;
        }
    }
}
