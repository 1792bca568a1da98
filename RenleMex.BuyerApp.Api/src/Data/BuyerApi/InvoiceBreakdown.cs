/*
 * Describes the full breakdown of one invoice as Newtonsoft.Json deserialises it: totals, due
 * date, payment status, the vehicles it covers and one LineItem per charge. The payment status
 * arrives as a raw string, and this code does not parse it.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class InvoiceBreakdown
    {
        [JsonProperty("incomeType")]
        public string IncomeType { get; set; }

        /// <summary>
        /// Kept as the raw payload string; nothing in this class maps it to a typed status.
        /// </summary>
        [JsonProperty("paymentStatus")]
        public string PaymentStatusRaw { get; set; }

        /// <summary>
        /// Non-nullable, so a missing key leaves default(DateTime), while an explicit JSON null
        /// fails deserialisation.
        /// </summary>
        [JsonProperty("paymentDueDate")]
        public DateTime PaymentDueDate { get; set; }

        [JsonProperty("vehicles")]
        public List<InvoiceVehicle> Vehicles { get; set; }

        [JsonProperty("invoiceNumber")]
        public string InvoiceNumber { get; set; }

        [JsonProperty("invoiceDate")]
        public DateTime InvoiceDate { get; set; }

        [JsonProperty("netAmount")]
        public decimal NetAmount { get; set; }

        [JsonProperty("vatAmount")]
        public decimal VatAmount { get; set; }

        [JsonProperty("grossAmount")]
        public decimal GrossAmount { get; set; }

        [JsonProperty("unpaidAmount")]
        public decimal UnpaidAmount { get; set; }

        /// <summary>
        /// Each entry carries its own net, VAT and gross amounts alongside the invoice-level totals
        /// above.
        /// </summary>
        [JsonProperty("lineItems")]
        public List<LineItem> LineItems { get; set; }

        /// <summary>
        /// Guidance text shown with the invoice; the invoices service fills it from the app
        /// communications.
        /// </summary>
        [JsonProperty("invoiceGuide")]
        public string InvoiceGuide { get; set; }
    }

    /// <summary>
    /// One charge on an invoice breakdown, tied to a vehicle by registration and carrying its own
    /// amounts and VAT rate.
    /// </summary>
    public class LineItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key vrm binds to RegistrationNumber, so the property name differs from the
        /// payload key.
        /// </summary>
        [JsonProperty("vrm")]
        public string RegistrationNumber { get; set; }

        [JsonProperty("primaryVehicleDescription")]
        public string PrimaryVehicleDescription { get; set; }

        [JsonProperty("lineItemType")]
        public string LineItemType { get; set; }

        [JsonProperty("netAmount")]
        public decimal NetAmount { get; set; }

        [JsonProperty("vatAmount")]
        public decimal VatAmount { get; set; }

        [JsonProperty("grossAmount")]
        public decimal GrossAmount { get; set; }

        /// <summary>
        /// Held as a decimal, like the amounts, so the VAT rate is not subject to binary
        /// floating-point rounding.
        /// </summary>
        [JsonProperty("vatPercent")]
        public decimal VatPercent { get; set; }
    }
}
