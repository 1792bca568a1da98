/*
 * Gathers a vehicle description and its five price items for a prices screen.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class VehiclePricesViewInput
    {
        public VehiclePricesViewInput()
        {
        }

        public VehiclePricesViewInput(string vehicleDescription, VehicleDetails vehicleDetails, string analyticsLotSource = null)
        {
            VehicleDescription = vehicleDescription;
            // Each price item is read from vehicleDetails through the extension methods imported
            // from the Extensions namespace, once at construction. Later changes to vehicleDetails
            // are not reflected here.
            CapNew = vehicleDetails.CapNew();
            CapRetail = vehicleDetails.CapRetail();
            CapClean = vehicleDetails.CapClean();
            CapAverage = vehicleDetails.CapAverage();
            CapBelowAverage = vehicleDetails.CapBelowAverage();
            AnalyticsLotSource = analyticsLotSource;
        }

        public string VehicleDescription { get; set; }
        public VehicleDetailsItem CapNew { get; set; }
        public VehicleDetailsItem CapRetail { get; set; }
        public VehicleDetailsItem CapClean { get; set; }
        public VehicleDetailsItem CapAverage { get; set; }
        public VehicleDetailsItem CapBelowAverage { get; set; }
        public string AnalyticsLotSource { get; set; }
    }
}
