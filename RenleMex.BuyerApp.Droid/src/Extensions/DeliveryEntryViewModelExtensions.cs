/*
 * Chooses the drawable id for a delivery entry by its EntryType: the pickup icon for EntryPoint,
 * drop-off for Destination, cars for Vehicle, and folder for FolderDelivery. Other values return
 * default, which is 0.
 */
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class DeliveryEntryViewModelExtensions
    {
        public static int GetDeliveryEntryDrawableId(this DeliveryEntryViewModel self)
        {
            switch (self.EntryType)
            {
                case DeliveryEntryViewModel.Type.EntryPoint:
                    return Resource.Drawable.sat_delivery_pickup_icn;

                case DeliveryEntryViewModel.Type.Destination:
                    return Resource.Drawable.sat_delivery_dropoff_icn;

                case DeliveryEntryViewModel.Type.Vehicle:
                    return Resource.Drawable.sat_delivery_cars_icn;

                case DeliveryEntryViewModel.Type.FolderDelivery:
                    return Resource.Drawable.sat_delivery_folder_icn;
            }

            return default;
        }
    }
}
