/*
 * Builds three two-column vehicle detail rows from the input's PurchaseDetails when the object is
 * constructed. It implements several cell interfaces so one object can serve in vehicle details,
 * live sale and purchase details lists, and each interface reports its own cell type. A fuel or
 * gearbox value of exactly "Unknown", or a door count of 0, is shown as "-". Body colour and VAT
 * type are shown as they are.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsItemsCellViewModel : IVehicleDetailsTwoColumnsCellViewModel, IVehicleDetailsCellViewModel, ILiveSaleCellViewModel, IPurchaseDetailsCellViewModel
    {
        /// <summary>
        /// "yyy" prints the year with at least three digits, so a four-digit year prints in full.
        /// </summary>
        const string DateFormat = "dd/MM/yyy";

        VehicleDetailsViewInput _input;

        public PurchaseDetailsItemsCellViewModel(VehicleDetailsViewInput input)
        {
            _input = input;

            // The rows are built once here, so later changes to the input are not reflected unless
            // Rows is replaced through its internal setter.
            Rows = new List<VehicleDetailsRowViewModel>
            {
                CreateFirstRow(),
                CreateSecondRow(),
                CreateThirdRow()
            };
        }

        public string HeaderTitle => AppResources.VehicleDetailsTitle;
        public List<VehicleDetailsRowViewModel> Rows { get; internal set; }
        public bool ShouldDisplayTopPadding => true;
        public bool ShouldDisplayBottomPadding => true;
        public VehicleDetailsCellType Type => VehicleDetailsCellType.Details;
        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.VehicleDetails;
        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Details;

        private VehicleDetailsRowViewModel CreateFirstRow()
        {
            // The registration date is formatted directly and never replaced by "-".
            var firstRegistered = _input.PurchaseDetails.DateRegistered.ToString(DateFormat, CultureInfo.InvariantCulture);
            return new VehicleDetailsRowViewModel()
            {
                FirstColumn = new VehicleDetailsColumnViewModel("DateRegistered", AppResources.FirstRegistered, firstRegistered),
                SecondColumn = new VehicleDetailsColumnViewModel("FuelType", AppResources.FuelType, FormattedStringDetailValue(_input.PurchaseDetails.FuelType, "-"))
            };
        }

        /// <summary>
        /// Only the gearbox value is checked for "Unknown"; body colour is passed through
        /// unchanged.
        /// </summary>
        private VehicleDetailsRowViewModel CreateSecondRow()
        {
            return new VehicleDetailsRowViewModel()
            {
                FirstColumn = new VehicleDetailsColumnViewModel("GearboxType", AppResources.Transmission, FormattedStringDetailValue(_input.PurchaseDetails.GearboxType, "-")),
                SecondColumn = new VehicleDetailsColumnViewModel("BodyColour", AppResources.ColorManufacturer, _input.PurchaseDetails.BodyColour),
            };
        }

        private VehicleDetailsRowViewModel CreateThirdRow()
        {
            return new VehicleDetailsRowViewModel()
            {
                FirstColumn = new VehicleDetailsColumnViewModel("NumberOfDoors", AppResources.NumberOfDoors, FormattedIntDetailValue(_input.PurchaseDetails.NumberOfDoors.ToString(), "-")),
                SecondColumn = new VehicleDetailsColumnViewModel("VatType", AppResources.VatType, _input.PurchaseDetails.VatType),
                ShouldDisplaySeparator = false
            };
        }

        /// <summary>
        /// The comparison is exact and case-sensitive; "unknown", null or any other value passes
        /// through unchanged.
        /// </summary>
        private string FormattedStringDetailValue(string value, string replace)
        {
            if (value == "Unknown")
            {
                value = replace;
            }
            return value;
        }

        /// <summary>
        /// Only the exact string "0" is replaced; every other value is returned as it is.
        /// </summary>
        private string FormattedIntDetailValue(string value, string replace)
        {
            if (value == "0")
            {
                value = replace;
            }
            return value;
        }
    }
}
