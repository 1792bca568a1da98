/*
 * Describes one page of invoice search results as Newtonsoft.Json deserialises it: counts, paging
 * links, sort options, a total unpaid figure and the invoice items. Each InvoiceResultItem keeps
 * its status as a raw string and exposes a typed InvoiceType computed on demand by
 * InvoiceTypeFactory, which maps known status spellings case-insensitively and returns Unknown for
 * anything else.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class InvoiceResults
    {
        [JsonProperty("totalResultCount")]
        public int TotalResultCount { get; set; }

        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }

        [JsonProperty("links")]
        public IList<Link> Links { get; set; }

        [JsonProperty("sortOptions")]
        public SortOptions SortOptions { get; set; }

        /// <summary>
        /// Nullable, so an absent or null total stays null rather than becoming zero.
        /// </summary>
        [JsonProperty("totalUnpaid")]
        public double? TotalUnpaid { get; set; }

        /// <summary>
        /// The JSON key documents binds to Items.
        /// </summary>
        [JsonProperty("documents")]
        public IList<InvoiceResultItem> Items { get; set; }
    }

    public class InvoiceResultItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// The JSON key status binds to InvoiceTypeRaw, which InvoiceType below converts on each
        /// read.
        /// </summary>
        [JsonProperty("status")]
        public string InvoiceTypeRaw { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("createdOn")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("payByDate")]
        public DateTime PayByDate { get; set; }

        [JsonProperty("feesDescription")]
        public string[] FeesDescription { get; set; }

        /// <summary>
        /// Amounts here are doubles, whereas Invoice and InvoiceBreakdown use decimal.
        /// </summary>
        [JsonProperty("unpaidAmount")]
        public double UnpaidAmount { get; set; }

        [JsonProperty("total")]
        public double Total { get; set; }

        [JsonProperty("invoiceBreakdownUrl")]
        public string InvoiceBreakdownUrl { get; set; }

        [JsonProperty("paymentLink")]
        public string PaymentLink { get; set; }

        [JsonProperty("vehicles")]
        public List<InvoiceVehicle> Vehicles { get; set; }

        /// <summary>
        /// Recomputed on every access, and JsonIgnore keeps it out of serialised output, so only
        /// the raw status travels over the wire.
        /// </summary>
        [JsonIgnore]
        public InvoiceType InvoiceType => InvoiceTypeFactory.FromRaw(InvoiceTypeRaw);
    }

    public class InvoiceVehicle
    {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }
    }

    /// <summary>
    /// Converts raw invoice status strings to InvoiceType values; several enum names differ from
    /// their strings, so the mapping cannot be replaced by a plain enum parse.
    /// </summary>
    public static class InvoiceTypeFactory
    {
        public static InvoiceType FromRaw(string raw)
        {
            // Lowercasing first makes matching case-insensitive; a null raw matches no case and
            // reaches the default.
            switch (raw?.ToLowerInvariant())
            {
                case "noinvoice":
                    return InvoiceType.NoInvoice;
                // For example, "InvoiceNotPaid" lowercases to "invoicenotpaid" and returns Unpaid.
                case "invoicenotpaid":
                    return InvoiceType.Unpaid;
                case "invoicepaid":
                    return InvoiceType.Paid;
                case "partnerfinanceinvoice":
                    return InvoiceType.PartnerFinance;
                case "partnerfinanceprocessing":
                    return InvoiceType.FinanceProcessing;
                case "partnerfinancefailed":
                    return InvoiceType.FinanceFailed;
                case "processing":
                    return InvoiceType.Processing;
                case "failed":
                    return InvoiceType.Failed;
                case "waitingforinvoice":
                    return InvoiceType.WaitingForInvoice;
                case "deliverycharges":
                    return InvoiceType.DeliveryCharges;
                default:
                    // Any unrecognised or new status string lands here instead of throwing.
                    return InvoiceType.Unknown;
            }
        }
    }
}
