/*
 * Builds a fixed six-row, two-column grid of vehicle facts once, in the constructor. Each cell's
 * text comes from an extension method on the detail item list. Fuel type, transmission and number
 * of doors get "-" when the value is missing, while the other lookups use their own defaults. The
 * last row holds only the number of owners, with an empty second column and no separator. The same
 * object serves the vehicle details, live sale and purchase details lists through its three
 * cell-type properties.
 */
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsItemsCellViewModel : IVehicleDetailsTwoColumnsCellViewModel, IVehicleDetailsCellViewModel, ILiveSaleCellViewModel, IPurchaseDetailsCellViewModel
    {
        /// <summary>
        /// Passed to the fuel type, transmission and door count lookups as the text shown when they
        /// have no value.
        /// </summary>
        private const string NoValueLabel = "-";

        /// <summary>
        /// Read only while the rows are built, so later changes to this list do not show in Rows.
        /// </summary>
        private List<VehicleDetailsItem> _vehicleDetails;

        public VehicleDetailsItemsCellViewModel(List<VehicleDetailsItem> vehicleDetails)
        {
            _vehicleDetails = vehicleDetails;

            // The list order is the display order from top to bottom. The list must be assigned
            // before this point, because every row builder reads it.
            Rows = new List<VehicleDetailsRowViewModel>() {
                CreateFirstRow()
            , CreateSecondRow()
            , CreateThirdRow()
            , CreateFourthRow()
            , CreateFifthRow()
            , CreateSixthRow()
            };
        }

        public VehicleDetailsCellType Type => VehicleDetailsCellType.Details;

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Details;

        public LiveSale.LiveSaleCellType LiveSaleCellType => LiveSale.LiveSaleCellType.VehicleDetails;

        public string HeaderTitle => AppResources.VehicleDetailsTitle;

        public List<VehicleDetailsRowViewModel> Rows { get; internal set; }

        public bool ShouldDisplayTopPadding => false;
        public bool ShouldDisplayBottomPadding => true;

        private VehicleDetailsRowViewModel CreateFirstRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.FirstRegistered());
            var secondColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.FuelType(NoValueLabel));

            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn
            };
        }

        private VehicleDetailsRowViewModel CreateSecondRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.Transmission(NoValueLabel));
            var secondColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.Color());
            
            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn
            };
        }

        private VehicleDetailsRowViewModel CreateThirdRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.NumberOfDoors(NoValueLabel));
            var secondColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.ServiceHistory());

            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn
            };
        }

        private VehicleDetailsRowViewModel CreateFourthRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.ServiceHistoryDate());
            var secondColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.LogBook());

            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn
            };
        }

        private VehicleDetailsRowViewModel CreateFifthRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.VatType());
            var secondColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.MotExpiryDate());

            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn
            };
        }

        private VehicleDetailsRowViewModel CreateSixthRow()
        {
            var firstColumn = new VehicleDetailsColumnViewModel(_vehicleDetails.NumberOfOwners());
            // The empty column keeps the two-column layout, and the separator is turned off
            // because this is the final row.
            var secondColumn = new VehicleDetailsColumnViewModel();
    
            return new VehicleDetailsRowViewModel
            {
                FirstColumn = firstColumn,
                SecondColumn = secondColumn,
                ShouldDisplaySeparator = false
            };
        }
    }
}
