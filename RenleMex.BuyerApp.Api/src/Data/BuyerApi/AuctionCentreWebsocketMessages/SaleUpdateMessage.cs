/*
 * Describes a sale as sent in a JSON websocket message: codes and names for sale, branch and hall,
 * the sale date and the number of lots available. A missing saleDate leaves DateTime.MinValue, and
 * a missing lotsAvailable leaves zero.
 */
using System;
using Newtonsoft.Json;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi.AuctionCentreWebsocketMessages
{
    public class SaleUpdateMessage
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("branchCode")]
        public string BranchCode { get; set; }

        [JsonProperty("branchName")]
        public string BranchName { get; set; }

        [JsonProperty("hallName")]
        public string HallName { get; set; }

        [JsonProperty("hallCode")]
        public string HallCode { get; set; }

        [JsonProperty("saleDate")]
        public DateTime SaleDate { get; set; }

        [JsonProperty("lotsAvailable")]
        public int LotsAvailable { get; set; }
    }
}
