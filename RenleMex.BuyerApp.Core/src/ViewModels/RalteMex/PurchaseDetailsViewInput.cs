/*
 * Carries what the purchase details screen needs: the vehicle data, the invoice and its status in
 * parsed and raw form, the delivery state and the location.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Views.Navigation;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsViewInput
    {
        public VehicleDetailsViewInput VehicleDetailsViewInput { get; set; }
        public Invoice Invoice { get; set; }
        public InvoiceType InvoiceType { get; set; }
        /// <summary>
        /// Raw invoice status string, logged as it is in analytics.
        /// </summary>
        public string InvoiceTypeRaw { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public bool IsCentralOffsiteLocation { get; set; }
        public string SaleResultItemIdentifier { get; set; }
        public string Location { get; set; }
    }
}
