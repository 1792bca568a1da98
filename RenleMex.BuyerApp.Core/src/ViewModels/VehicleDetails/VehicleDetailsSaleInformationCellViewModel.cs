/*
 * Supplies fixed, localized titles and two values for a sale information cell. One instance can
 * serve both the vehicle details list and the live sale list, because each list reads its own
 * cell-type property.
 */
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsSaleInformationCellViewModel : ViewModelBase, IVehicleDetailsCellViewModel, ILiveSaleCellViewModel
    {
        public VehicleDetailsSaleInformationCellViewModel(
            string saleSection,
            string vehicleLocation)
        {
            // Null or empty inputs become "-" so the cell always shows a placeholder, and the
            // values cannot change outside this class after construction.
            SaleSection = string.IsNullOrEmpty(saleSection) ? "-" : saleSection;
            VehicleLocation = string.IsNullOrEmpty(vehicleLocation) ? "-" : vehicleLocation;
        }

        public VehicleDetailsCellType Type => VehicleDetailsCellType.SaleInformation;

        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.SaleInformation;

        public string SaleInformationTitle => AppResources.SaleInformationTitle; 
        public string SaleSectionTitle => AppResources.SaleSectionTitle;
        public string VehicleLocationTitle => AppResources.VehicleLocationTitle;
        
        public string SaleSection { get; private set; }
        public string VehicleLocation { get; private set; }
    }
}
