/*
 * Holds one invoice's summary as deserialised by Newtonsoft.Json: paid flag, number, date,
 * currency code, and net, VAT, gross and unpaid amounts as decimals.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class Invoice
    {
        [JsonProperty("invoicePaid")]
        public bool InvoicePaid { get; set; }

        [JsonProperty("invoiceNumber")]
        public string InvoiceNumber { get; set; }

        [JsonProperty("netAmount")]
        public decimal NetAmount { get; set; }

        [JsonProperty("vatAmount")]
        public decimal VatAmount { get; set; }

        [JsonProperty("unpaidAmount")]
        public decimal UnpaidAmount { get; set; }

        [JsonProperty("grossAmount")]
        public decimal GrossAmount { get; set; }

        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        [JsonProperty("invoiceDate")]
        public DateTime InvoiceDate { get; set; }

        /// <summary>
        /// Bound from the JSON key generateOpenBankingPaymentLink, so this property name and the
        /// payload key differ and must stay linked through the attribute.
        /// </summary>
        [JsonProperty("generateOpenBankingPaymentLink")]
        public string OpenBankingPaymentLink { get; set; }
    }
}
