/*
 * Holds the buyer summary that Newtonsoft.Json reads from JSON, matching keys by their
 * JsonProperty names. Every count is a nullable long, so a key that is missing or sent as null
 * stays null instead of reading as zero, and callers can tell "no figure" apart from "none".
 * DataUnavailable carries a list of strings next to those counts, and Customer nests one further
 * object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class ApiSummary
    {
        [JsonProperty("customer")]
        public CustomerData Customer { get; set; }
        
        [JsonProperty("savedSearchesCount")]
        public long? SavedSearchesCount { get; set; }

        [JsonProperty("trackedVehiclesCount")]
        public long? TrackedVehiclesCount { get; set; }

        [JsonProperty("trackedVehiclesOnSaleToday")]
        public long? TrackedVehiclesOnSaleToday { get; set; }

        [JsonProperty("activeBidsCount")]
        public long? ActiveBidsCount { get; set; }

        [JsonProperty("activeBidsCountForToday")]
        public long? ActiveBidsCountForToday { get; set; }

        [JsonProperty("lostBidsCount")]
        public long? LostBidsCount { get; set; }

        [JsonProperty("myPurchasesCount")]
        public long? MyPurchasesCount { get; set; }

        [JsonProperty("invoicesReadyToPay")]
        public long? InvoicesReadyToPay { get; set; }

        [JsonProperty("collectionsBookedDueToCollectTodayCount")]
        public long? CollectionsBookedDueToCollectTodayCount { get; set; }

        [JsonProperty("collectionsBookedCount")]
        public long? CollectionsBookedCount { get; set; }

        [JsonProperty("collectionsReadyToBookCount")]
        public long? CollectionsReadyToBookCount { get; set; }

        [JsonProperty("deliveriesBookedCount")]
        public long? DeliveriesBookedCount { get; set; }

        [JsonProperty("deliveriesReadyToBookCount")]
        public long? DeliveriesReadyToBookCount { get; set; }

        [JsonProperty("deliveriesToBeDeliveredTodayCount")]
        public long? DeliveriesToBeDeliveredTodayCount { get; set; }

        /// <summary>
        /// Nullable like the counts, so null (absent) differs from false. The sense is negative:
        /// true reports that buyer rights are lacking.
        /// </summary>
        [JsonProperty("hasNoBuyerRights")]
        public bool? HasNoBuyerRights { get; set; }

        [JsonProperty("totalActiveClaims")]
        public long? TotalActiveClaims { get; set; }

        [JsonProperty("totalActionRequiredClaims")]
        public long? TotalActionRequiredClaims { get; set; }

        [JsonProperty("invoicesSundryReadyToPay")]
        public long? InvoicesSundryReadyToPay { get; set; }

        /// <summary>
        /// Despite the Amount name, this is a whole-number long like the counts, and the code gives
        /// it no unit or scale.
        /// </summary>
        [JsonProperty("totalUnpaidSundryInvoicesAmount")]
        public long? TotalUnpaidSundryInvoicesAmount { get; set; }

        [JsonProperty("deliveriesReadyToBookDueTodayCount")]
        public long? DeliveriesReadyToBookDueTodayCount { get; set; }

        /// <summary>
        /// Null when the key is missing; otherwise the entries are kept as sent and are not checked
        /// or parsed here.
        /// </summary>
        [JsonProperty("dataUnavailable")]
        public List<string> DataUnavailable { get; set; }
    }

    public class CustomerData {
        [JsonProperty("cardColour")]
        public string CardColour { get; set; }
    }
}
