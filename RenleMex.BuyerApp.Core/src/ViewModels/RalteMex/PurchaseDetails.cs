/*
 * A plain holder for vehicle facts with settable properties and no logic; the purchase details
 * items cell reads fields with these same names and formats them.
 */
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetails
    {
        public DateTime DateRegistered { get; set; }
        public string FuelType { get; set; }
        public string GearboxType { get; set; }
        public string BodyColour { get; set; }
        public int NumberOfDoors { get; set; }
        public string VatType { get; set; }
    }
}
