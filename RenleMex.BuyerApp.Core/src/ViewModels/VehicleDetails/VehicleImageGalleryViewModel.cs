/*
 * Drives a full-screen image gallery that is built from a navigation input. It tracks which image
 * is visible and which images have been viewed, and it logs analytics for the screen and for
 * closing it. Assigning Input creates one cell view model per image link and selects the starting
 * image, so Input must be set before the view appears or is closed, because both of those read it.
 * When the input holds exactly one image, loading the view fetches the full inventory details and
 * replaces the cells with the images returned from the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleImageGalleryViewModel : ViewModelBase
    {
        private const string ScreenName = "Image_gallery";
        private const string ImageGalleryCloseAction = "Gallery_close";

        private readonly IInventoryDetailsService _inventoryDetailsService;
        private readonly IAnalyticsLogger _analyticsLogger;

        private VehicleImageGalleryInput _input;
        private int _currentlyVisibleImage;
        /// <summary>
        /// Holds one-based image numbers, so the set matches the numbers shown to the user and
        /// duplicates collapse.
        /// </summary>
        private readonly HashSet<int> _viewedImages = new HashSet<int>();

        public SmartObservableCollection<VehicleImageGalleryCellViewModel> ImageViewModels { get; } =
            new SmartObservableCollection<VehicleImageGalleryCellViewModel>();

        /// <summary>
        /// Sorted so the logged value does not depend on the order of viewing. For example, viewing
        /// images 3, then 1, then 3 produces "1,3".
        /// </summary>
        private string ViewedImagesValue => string.Join(",", _viewedImages.Order());

        public VehicleImageGalleryViewModel(IInventoryDetailsService inventoryDetailsService,
            IAnalyticsLogger analyticsLogger)
        {
            _inventoryDetailsService = inventoryDetailsService;
            _analyticsLogger = analyticsLogger;
            CloseCommand = new RelayCommand(CloseTapped);
        }

        public VehicleImageGalleryInput Input
        {
            get { return _input; }
            set
            {
                _input = value;
                // Each cell receives its zero-based position in ImageLinks and the same input
                // object, which it later reads for its own zoom analytics.
                ImageViewModels.Reset(_input.ImageLinks.Select((imageLink, index) =>
                    new VehicleImageGalleryCellViewModel(imageLink, index, _input, _analyticsLogger)).ToList());
                UpdateCurrentlyVisibleImage(_input.CurrentlyVisibleImage);
            }
        }

        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// The padding spaces are part of the label. For example, a visible index of 0 with 5
        /// images gives " 1/5 ".
        /// </summary>
        public string ImageIndexLabel => $" {_currentlyVisibleImage + 1}/{ImageViewModels.Count} ";

        public bool ShouldDisplayImageIndexLabel => ImageViewModels.Count > 1;

        public int CurrentlyVisibleImage
        {
            get { return _currentlyVisibleImage; }
            set { UpdateCurrentlyVisibleImage(value); }
        }

        public RelayCommand CloseCommand { get; }

        public async void ViewDidLoad()
        {
            // A single image suggests that only a thumbnail was passed in, so the complete image
            // list is fetched. The call is not awaited by its caller because this method is async
            // void.
            if (ImageViewModels.Count == 1)
            {
                await FetchInventoryDetailsAsync();
            }
        }


        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenName, CreateImageGalleryParameters());
        }

        private void LogGalleryDismissed()
        {
            var parameters = new Dictionary<string, string>
            {
                { "image_engagement", $"image-viewed|in-gallery|{ViewedImagesValue}"},
                { "VRM", Input.RegistrationNumber },
                { "screen_name", Input.ScreenName },
            };
            _analyticsLogger.LogAction(ImageGalleryCloseAction, parameters);
        }

        private Dictionary<string, string> CreateImageGalleryParameters()
        {
            return new Dictionary<string, string>
            {
                {"ImageNo", $"{Input.CurrentlyVisibleImage + 1}"},
                {"VRM", Input.RegistrationNumber},
                {"vehicle-type", Input.VehicleType},
                {"SaleCode", Input.SaleCode},
                {"LotNumber", Input.LotNumber},
                {"lot-view-source", Input.AnalyticsLotSource}
            };
        }

        private void UpdateImages(List<Image> images)
        {
            // Images with an empty URI are dropped before indexing, so the indices stay contiguous
            // over the images that remain. The current index is not reset here.
            ImageViewModels.Reset(images.Where(image => !string.IsNullOrEmpty(image.ImageUri)).Select((imageLink, index) =>
                new VehicleImageGalleryCellViewModel(imageLink, index, _input, _analyticsLogger)).ToList());

            RaisePropertyChanged(nameof(ImageIndexLabel));
            RaisePropertyChanged(nameof(ShouldDisplayImageIndexLabel));
        }

        private void UpdateCurrentlyVisibleImage(int value)
        {
            // The image is recorded as viewed even when it is already the current one, which is
            // why this step comes before the change check.
            _viewedImages.Add(value + 1);
            // The broadcast argument is false, so only the standard property-changed notice is
            // raised, and the label is refreshed only when the index actually changes.
            if (Set(ref _currentlyVisibleImage, value, false, nameof(CurrentlyVisibleImage)))
            {
                RaisePropertyChanged(nameof(ImageIndexLabel));
            }
        }

        public interface INavigationService
        {
            void Dismiss(int result);
        }

        private void CloseTapped()
        {
            // The visible index is handed back to the caller so it can stay on the same image.
            // Logging runs after the dismissal request.
            NavigationService?.Dismiss(CurrentlyVisibleImage);
            LogGalleryDismissed();
        }

        public virtual async Task FetchInventoryDetailsAsync()
        {
            try
            {
                var inventoryDetails = await _inventoryDetailsService.FetchInventoryDetailsAsync(Input.InventoryDetailsUrl);
                UpdateImages(inventoryDetails.LotDetails.Images);
            }
            catch (ApiException)
            {
                //Ignore failures
            }
        }
    }
}
