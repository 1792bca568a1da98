/*
 * Holds the sale and vehicle strings passed to the live sale screen, with no checks or derived
 * values.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class LiveSaleViewInput
    {
        public string SaleCode { get; set; }
        public string LolSaleCode { get; set; }
        public string SaleName { get; set; }
        public string SaleLocation { get; set; }
        public string HallName { get; set; }
        public string RegistrationNumber { get; set; }
        public string VehicleType { get; set; }
    }
}
