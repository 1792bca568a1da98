/*
 * Supplies the header text for the purchase details screen: description, sale type, and a "date,
 * location" line. Every property reads the current input when accessed, so assigning a new Input
 * through the property updates all the values, with nothing cached.
 */
using System.Globalization;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsDescriptionCellViewModel : ViewModelBase, IPurchaseDetailsCellViewModel
    {
        /// <summary>
        /// Same format and invariant culture as the purchases list cell, so both show the sale date
        /// the same way.
        /// </summary>
        const string DateFormat = "dd MMM yyyy";

        VehicleDetailsViewInput _input;

        internal PurchaseDetailsDescriptionCellViewModel(VehicleDetailsViewInput input)
        {
            _input = input;
        }

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Description;
        public string Description => _input.Description;
        public string SaleInformation => FormattedSaleInformation();
        public string SaleTypeName => _input.SaleTypeName;
        public VehicleDetailsViewInput Input
        {
            get => _input;
            set => _input = value;
        }

        /// <summary>
        /// Built on every read as the formatted sale date + ", " + location; a null location leaves
        /// the trailing ", " because concatenation treats null as empty.
        /// </summary>
        private string FormattedSaleInformation()
        {
            return _input.SaleDate.ToString(DateFormat, CultureInfo.InvariantCulture) +
                   ", " + _input.SaleLocation;
        }
    }
}
