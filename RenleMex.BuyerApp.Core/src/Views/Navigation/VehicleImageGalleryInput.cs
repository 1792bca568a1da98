/*
 * Builds the input for a vehicle image gallery from a details-screen input, the images and the
 * index of the image to show first. Vehicle and sale identifiers are copied from the details
 * input, so the gallery can refer back to the same lot.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class VehicleImageGalleryInput
    {
        public VehicleImageGalleryInput()
        {
        }

        public VehicleImageGalleryInput(string screenName,int currentlyVisibleImage, IList<Image> imageLinks, VehicleDetailsViewInput detailsViewInput, string analyticsLotSource = null)
        {
            CurrentlyVisibleImage = currentlyVisibleImage;
            ImageLinks = imageLinks;
            // detailsViewInput must not be null, because its fields are read directly.
            InventoryDetailsUrl = detailsViewInput.InventoryDetailsUrl;
            RegistrationNumber = detailsViewInput.RegistrationNumber;
            VehicleType = detailsViewInput.VehicleType;
            SaleCode = detailsViewInput.SaleCode;
            LotNumber = detailsViewInput.LotNumber;
            ScreenName = screenName;
            // The details input's lot source wins, and the parameter is used only when that is
            // null. With "search" on the details input and "watchlist" passed in, the result is
            // "search".
            AnalyticsLotSource = detailsViewInput.AnalyticsLotSource ?? analyticsLotSource;
        }

        public int CurrentlyVisibleImage { get; set; }
        public IList<Image> ImageLinks { get; set; }
        public string InventoryDetailsUrl { get; set; }
        public string RegistrationNumber { get; set; }
        public string VehicleType { get; set; }
        public string SaleCode { get; set; }
        public string LotNumber { get; set; }
        public string ScreenName { get; set; }
        public string AnalyticsLotSource { get; set; }
    }
}
