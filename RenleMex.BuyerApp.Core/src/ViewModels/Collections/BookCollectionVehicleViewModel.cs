/*
 * Holds the description, registration and vehicle type shown when booking a collection. The values
 * come from a CollectionVehicle, or stay null when the parameterless constructor is used.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class BookCollectionVehicleViewModel
    {
        public BookCollectionVehicleViewModel()
        {

        }

        /// <summary>
        /// Copies the three values once, so later changes to the source vehicle are not reflected
        /// here. A null argument throws a NullReferenceException.
        /// </summary>
        public BookCollectionVehicleViewModel(CollectionVehicle collectionVehicle)
        {
            CollectionVehicleDescription = collectionVehicle.PrimaryDescription;
            RegistrationNumber = collectionVehicle.Vrm;
            VehicleType = collectionVehicle.VehicleType;
        }

        public string CollectionVehicleDescription { get; set; }
        public string RegistrationNumber { get; set; }
        public string VehicleType { get; set; }
    }
}
