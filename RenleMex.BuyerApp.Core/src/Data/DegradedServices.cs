/*
 * Defines string constant names for the invoice service and the open banking service.
 */
namespace RenleMex.BuyerApp.Core.Data
{
    public class DegradedServices
    {
        public const string DegradedInvoiceService = "InvoiceService";
        public const string DegradedBankingService = "OpenBankingService";
    }
}
