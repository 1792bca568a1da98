/*
 * Wraps an API image for the vehicle-details gallery and works out, once in the constructor, a
 * display address that asks for a 600-pixel-wide version. It also exposes the image type for
 * display and for analytics, plus a force-refresh flag that OnRefresh clears.
 */
using System;
using System.Web;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsImageViewModel
    {
        public VehicleDetailsImageViewModel(Image image)
        {
            Image = image;

            if (!string.IsNullOrEmpty(image?.ImageUri))
            {
                var uriBuilder = new UriBuilder(image.ImageUri);

                var uriParams = HttpUtility.ParseQueryString(uriBuilder.Query);

                // Setting the key through the indexer replaces any existing width rather than
                // adding a second one, so "?width=1200&x=1" becomes width=600 with x kept.
                uriParams["width"] = "600";
                uriBuilder.Query = uriParams.ToString();

                VehicleDetailsUri = uriBuilder.Uri.ToString();
            }
            else
            {
                // A null image or an empty URI gives an empty string, never null.
                VehicleDetailsUri = string.Empty;
            }
        }
        public string ImageType => Image.ImageType;
        public string ImageTypeForAnalytics => Image.GetImageTypeForAnalytics();
        public string VehicleDetailsUri { get; }
        public bool ShouldForceRefreshImage { get; set; }

        internal Image Image { get; set; }

        public void OnRefresh()
        {
            ShouldForceRefreshImage = false;
        }
    }
}
