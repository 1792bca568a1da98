/*
 * Backs a single image in the gallery by resolving which URI to display and logging a zoom
 * analytics event. The event is logged at most once for the lifetime of the cell, the first time a
 * zoom ends. Its parameters combine the cell's image position, the vehicle identifiers from the
 * shared gallery input, and the image's analytics type.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Image = RenleMex.BuyerApp.Api.Data.BuyerApi.Image;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleImageGalleryCellViewModel
    {
        private const string ImageZoomAction = "Image_zoom";

        /// <summary>
        /// Once set, this flag is never cleared, so later zooms on the same cell are not logged
        /// again.
        /// </summary>
        private bool _hasAlreadyLoggedImageZoomed;
        private IAnalyticsLogger _analyticsLogger;

        private void LogImageZoomIfNeeded()
        {
            if (_hasAlreadyLoggedImageZoomed)
            {
                return;
            }

            // The flag is set before the logger is called, so a second call cannot log again even
            // if the first call throws.
            _hasAlreadyLoggedImageZoomed = true;
            _analyticsLogger.LogAction(ImageZoomAction, CreateImageZoomParameters(Index));
        }

        private Dictionary<string, string> CreateImageZoomParameters(int imageIndex)
        {
            return new Dictionary<string, string>
            {
                {"ImageNo", $"{imageIndex + 1}"},
                {"VRM", Input.RegistrationNumber},
                {"vehicle-type", Input.VehicleType},
                {"SaleCode", Input.SaleCode},
                {"LotNumber", Input.LotNumber},
                {"ImageType", Image.GetImageTypeForAnalytics()}
            };
        }

        public VehicleImageGalleryCellViewModel(Image image, int index, VehicleImageGalleryInput input,
            IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
            Image = image;
            Index = index;
            Input = input;
        }

        public Image Image { get; }

        /// <summary>
        /// The first size entry flagged as full size is preferred. If ImageSizes is null or no
        /// entry is flagged, or that entry has no URI, the image's own URI is used instead.
        /// </summary>
        public string ImageUri { get { return Image.ImageSizes?.FirstOrDefault(size => size.FullSize)?.ImageUri ?? Image.ImageUri; } }

        public string ImageTypeForAnalytics => Image.GetImageTypeForAnalytics();

        private int Index { get; }

        private VehicleImageGalleryInput Input { get; }

        public void OnZoomEnded()
        {
            LogImageZoomIfNeeded();
        }
    }
}
