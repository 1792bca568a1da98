namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents vehicle delivery status.
    /// 0: generating invoice
    /// 1: awaiting payment
    /// 2: awaiting confirmation
    /// 3: payment required
    /// 4: awaiting scheduling
    /// 5: delivery confirmed
    /// 6: out  for delivery
    /// 7: delayed delivery
    /// 8: delivered
    /// 9: cancelled
    /// 10: unknown
    /// </summary>
    public enum VehicleDeliveryStatus
    {
        /// <summary>
        /// Values follow the summary numbering; the delivery factory returns Unknown, value 10, for
        /// unmatched text.
        /// </summary>
        GeneratingInvoice=0,
        AwaitingPayment=1,
        AwaitingConfirmation=2,
        PaymentRequired=3,
        AwaitingScheduling=4,
        DeliveryConfirmed=5,
        OutForDelivery=6,
        Delayed =7,
        Delivered=8,
        Cancelled=9,
        Unknown=10,
        Overdue = 11
    }
}
