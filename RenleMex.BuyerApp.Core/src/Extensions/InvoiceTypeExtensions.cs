namespace RenleMex.BuyerApp.Core.Extensions
{
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.Resx;
    using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

    /// <summary>
    /// The invoice type extensions.
    /// </summary>
    public static class InvoiceTypeExtensions
    {
        /// <summary>
        /// The get formatted name.
        /// Returns a pretty formatted text representing the <see cref="InvoiceType"/>.
        /// </summary>
        /// <param name="invoiceType">The invoice type.</param>
        /// <returns>The text representation of the enumeration.</returns>
        public static string GetFormattedName(this InvoiceType invoiceType)
        {
            // Each invoice type has its own resource text. Types not listed give an empty string.
            switch (invoiceType)
            {
                case InvoiceType.NoInvoice:
                    return AppResources.NoInvoiceText;
                case InvoiceType.Unpaid:
                    return AppResources.UnpaidInvoiceText;
                case InvoiceType.Paid:
                    return AppResources.PaidInvoiceText;
                case InvoiceType.PartnerFinance:
                    return AppResources.PartnerFinanceInvoiceText;
                case InvoiceType.FinanceProcessing:
                    return AppResources.FinanceProcessingInvoiceText;
                case InvoiceType.FinanceFailed:
                    return AppResources.FinanceFailedInvoiceText;
                case InvoiceType.Processing:
                    return AppResources.PaymentProcessingInvoiceText;
                case InvoiceType.Failed:
                    return AppResources.PaymentFailedInvoiceText;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The get sundry invoice formatted name.
        /// Returns a pretty formatted text representing the <see cref="InvoiceType"/>.
        /// </summary>
        /// <param name="invoiceType">The invoice type.</param>
        /// <returns>The text representation of the enumeration.</returns>
        public static string GetSundryInvoiceFormattedName(this InvoiceType invoiceType)
        {
            // Only Unpaid and Paid have sundry labels. Every other type, including the processing
            // and failed types, gives an empty string.
            switch (invoiceType)
            {
                case InvoiceType.Unpaid:
                    return AppResources.SundryInvoicesDue;
                case InvoiceType.Paid:
                    return AppResources.SundryInvoicesPaid;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The get invoice type view model.
        /// </summary>
        /// <param name="invoiceType">The invoice type.</param>
        /// <returns>The view model invoice type.</returns>
        public static PurchaseCellViewModel.InvoiceTypeViewModel GetInvoiceTypeViewModel(this InvoiceType invoiceType)
        {
            // Several invoice types share one view state. PartnerFinance shows as Paid. Both
            // processing types show as Processing, and both failed types show as Failed.
            switch (invoiceType)
            {
                case InvoiceType.NoInvoice:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.NoInvoice;
                case InvoiceType.Unpaid:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid;
                case InvoiceType.Paid:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Paid;
                case InvoiceType.PartnerFinance:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Paid;
                case InvoiceType.FinanceProcessing:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Processing;
                case InvoiceType.FinanceFailed:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Failed;
                case InvoiceType.Processing:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Processing;
                case InvoiceType.Failed:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Failed;
                // Types not listed show as Unknown, which is a different state from None and its
                // NoInvoice state.
                default:
                    return PurchaseCellViewModel.InvoiceTypeViewModel.Unknown;
            }
        }

        /// <summary>
        /// The get payment text.
        /// </summary>
        /// <param name="invoiceType">The invoice type.</param>
        /// <returns>The text associated with the invoice type.</returns>
        public static string GetPaymentInformation(this InvoiceType invoiceType)
        {
            // Extra information text exists only for payment processing and payment failure.
            // Finance processing and finance failure give an empty string.
            switch (invoiceType)
            {
                case InvoiceType.Processing:
                    return AppResources.PaymentProcessingInformationText;
                case InvoiceType.Failed:
                    return AppResources.PaymentFailedInformationText;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets whether this status allows payment
        /// </summary>
        /// <param name="invoiceType">The invoice type.</param>
        /// <returns>true/false</returns>
        public static bool AllowsPayment(this InvoiceType invoiceType)
        {
            // A failed payment can be retried. A failed finance invoice cannot be paid here.
            return invoiceType == InvoiceType.Unpaid || invoiceType == InvoiceType.Failed;
        }
    }
}
