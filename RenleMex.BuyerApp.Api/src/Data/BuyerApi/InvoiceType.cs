namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: no invoice
    /// 1: unpaid
    /// 2: paid 
    /// 3: via partner payment system
    /// 4: via partner finance system processing
    /// 5: via partner finance system failed
    /// 6: processing
    /// 7: failed
    /// 8: unknown
    /// </summary>
    public enum InvoiceType
    {
        /// <summary>
        /// Values 3 to 5 are the partner finance states; Unknown, value 8, is the fallback for
        /// unrecognised invoice types.
        /// </summary>
        NoInvoice = 0,
        Unpaid = 1,
        Paid = 2,
        PartnerFinance = 3,
        FinanceProcessing = 4,
        FinanceFailed = 5,
        Processing = 6,
        Failed = 7,
        Unknown = 8,
        WaitingForInvoice = 9,
        DeliveryCharges = 10
    }
}
