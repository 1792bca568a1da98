/*
 * Gathers what a vehicle note view needs: the description, note text, registration, sale code, lot
 * number, inventory id and whether the note can be edited. The values come from one of four view
 * models or data objects, each read in its own shape. Three sources always allow editing, while
 * the provisional bid source allows it only for an active bid. VehicleType is filled only from
 * inventory details and provisional bids, and AnalyticsLotSource only from inventory details, so
 * the other paths leave them null.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class VehicleNoteViewInput
    {
        /// <summary>
        /// Leaves all strings null and CanEditNote false, so editing stays off until a caller sets
        /// it.
        /// </summary>
        public VehicleNoteViewInput()
        {
        }

        public VehicleNoteViewInput(VehicleCellViewModel vehicleCellViewModel)
        {
            VehicleDescription = vehicleCellViewModel.VehicleDescription;
            Note = vehicleCellViewModel.VehicleNote;
            RegistrationNumber = vehicleCellViewModel.RegistrationNumber;
            // Sale code and lot number are read through the cell's InventorySummary, which must be
            // non-null along with its sale and lot summaries.
            SaleCode = vehicleCellViewModel.InventorySummary.SaleSummary.SaleCode;
            LotNumber = vehicleCellViewModel.InventorySummary.LotSummary.LotNumber;
            InventoryId = vehicleCellViewModel.InventoryId;
            CanEditNote = true;
        }

        public VehicleNoteViewInput(InventoryDetails inventoryDetails, string analyticsLotSource)
        {
            // The description is built from the vehicle's description items through an extension
            // method rather than copied as a single string.
            VehicleDescription = inventoryDetails.VehicleDetails.VehicleDescriptionItems.VehicleDescription();
            VehicleType = inventoryDetails.VehicleDetails.VehicleType;
            Note = inventoryDetails.LotDetails.LotNote;
            RegistrationNumber = inventoryDetails.VehicleDetails.Vrm;
            SaleCode = inventoryDetails.SaleDetails.SaleCode;
            LotNumber = inventoryDetails.LotDetails.LotNumber;
            // Null-conditional access, so a missing inventory record yields a null InventoryId
            // instead of throwing.
            InventoryId = inventoryDetails.VehicleDetails?.InventoryData?.InventoryId;
            CanEditNote = true;
            AnalyticsLotSource = analyticsLotSource;
        }

        public VehicleNoteViewInput(SearchResultsVehicleCellViewModel searchResultsVehicleCellViewModel)
        {
            VehicleDescription = searchResultsVehicleCellViewModel.Description;
            Note = searchResultsVehicleCellViewModel.VehicleNote;
            RegistrationNumber = searchResultsVehicleCellViewModel.RegistrationNumber;
            SaleCode = searchResultsVehicleCellViewModel.SearchResultsItem.SaleCode;
            LotNumber = searchResultsVehicleCellViewModel.SearchResultsItem.LotNumber;
            // InventoryData is dereferenced directly here, unlike on the inventory-details path,
            // so it must be non-null for this constructor to succeed.
            InventoryId = searchResultsVehicleCellViewModel.SearchResultsItem.InventoryData.InventoryId;
            CanEditNote = true;
        }

        public VehicleNoteViewInput(ProvisionalBidVehicleViewModel vehicleCellViewModel)
        {
            // The description and note come from the underlying provisional bid vehicle, while the
            // registration and vehicle type come from the view model itself.
            VehicleDescription = vehicleCellViewModel.ProvisionalBidVehicle.VehicleDetails.PrimaryVehicleDescription;
            Note = vehicleCellViewModel.ProvisionalBidVehicle.UserNote;
            RegistrationNumber = vehicleCellViewModel.RegistrationNumber;
            VehicleType = vehicleCellViewModel.VehicleType;
            SaleCode = vehicleCellViewModel.ProvisionalBidVehicle.SaleInformation.SaleCode;
            LotNumber = string.Empty;
            InventoryId = string.Empty;
            // Provisional bid notes are editable only while the bid is Active. Lot number and
            // inventory id are empty strings here, not null.
            CanEditNote = vehicleCellViewModel.ProvisionalBidStatus == BidStatus.Active;
        }

        public string VehicleDescription { get; set; }
        public string Note { get; set; }
        public string RegistrationNumber { get; set; }
        public string VehicleType { get; set; }
        public string SaleCode { get; set; }
        public string LotNumber { get; set; }
        public string InventoryId { get; set; }
        public bool CanEditNote { get; set; }
        public string AnalyticsLotSource { get; set; }
    }
}
