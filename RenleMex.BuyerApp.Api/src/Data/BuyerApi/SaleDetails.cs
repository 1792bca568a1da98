/*
 * Describes one sale as Newtonsoft.Json deserialises it: code, start and end dates, type,
 * location, hall, source system, status and local names. The channel arrives as a raw string, and
 * SaleChannel converts it on read.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class SaleDetails
    {
        [JsonProperty("saleCode")]
        public string SaleCode { get; set; }

        [JsonProperty("saleDate")]
        public DateTime SaleDate { get; set; }

        [JsonProperty("saleEndDate")]
        public DateTime SaleEndDate { get; set; }

        [JsonProperty("saleTypeName")]
        public string SaleTypeName { get; set; }

        [JsonProperty("saleLocation")]
        public string SaleLocation { get; set; }

        [JsonProperty("hallName")]
        public string HallName { get; set; }

        /// <summary>
        /// The JSON key saleChannel binds to this raw string, not to the typed SaleChannel
        /// property.
        /// </summary>
        [JsonProperty("saleChannel")]
        public string SaleChannelRaw { get; set; }

        /// <summary>
        /// SaleChannelFactory.FromRaw converts the raw string on every access. With no setter and
        /// no JsonIgnore, this property is skipped when deserialising but written when serialising.
        /// </summary>
        public SaleChannel SaleChannel => SaleChannelFactory.FromRaw(SaleChannelRaw);

        [JsonProperty("sourceSystem")]
        public string SourceSystem { get; set; }

        [JsonProperty("saleStatus")]
        public string SaleStatus { get; set; }

        [JsonProperty("lolSaleCode")]
        public string LolSaleCode { get; set; }

        [JsonProperty("localSaleLocation")]
        public string LocalSaleLocation { get; set; }

        [JsonProperty("localSaleName")]
        public string LocalSaleName { get; set; }
    }
}
