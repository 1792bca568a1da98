/*
 * Holds the buyer's tracked-inventory list as deserialised by Newtonsoft.Json, and looks up the
 * tracking flag and note for one vehicle by its vrm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class InventoryInterest
    {
        [JsonProperty("inventoriesInterest")]
        public IList<InventoriesInterestItem> Items { get; set; }

        public InventoriesInterestItemInformation GetItemInformationForVrm(string vrm)
        {
            // The vrm comparison is exact and case-sensitive, and the first matching item wins if
            // several share a vrm. When nothing matches, FirstOrDefault gives null and the
            // null-conditional returns null.
            return Items.FirstOrDefault(item => item.Vrm.Equals(vrm))?.Information;
        }
    }

    public class InventoriesInterestItem
    {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("saleCode")]
        public string SaleCode { get; set; }

        [JsonProperty("information")]
        public InventoriesInterestItemInformation Information { get; set; }
    }

    public class InventoriesInterestItemInformation
    {
        [JsonProperty("isTracked")]
        public bool IsTracked { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }
    }
}
