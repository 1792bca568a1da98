/*
 * Wraps one API image for the vehicle details image list, exposing its type, an analytics form of
 * that type and its URI, all read live from an Image that can be replaced internally.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsImageListCellViewModel
    {
        public VehicleDetailsImageListCellViewModel(Image image)
        {
            Image = image;
        }

        public string ImageType => Image.ImageType;
        public string ImageTypeForAnalytics => Image.GetImageTypeForAnalytics();
        public string VehicleDetailsUri => Image.ImageUri;
        internal Image Image { get;  set; }
    }
}
