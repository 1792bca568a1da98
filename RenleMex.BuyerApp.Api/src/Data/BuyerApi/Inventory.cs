/*
 * Models the inventory listing that the buyer API returns. It holds a page of summaries plus
 * links, and each summary nests vehicle, lot and sale parts that Newtonsoft reads from JSON using
 * the names in the JsonProperty attributes. Raw status and channel strings are kept as sent and
 * turned into enums on each read through the factories, so the raw text is always available.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class Inventory
{
    [JsonProperty("inventoriesSummary")]
    public IList<InventorySummary> InventorySummaries { get; set; }
    
    [JsonProperty("links")]
    public IList<Link> Links { get; set; }
}

public class InventorySummary : IEquatable<InventorySummary>
{
    [JsonProperty("vehicleSummary")]
    public VehicleSummary VehicleSummary { get; set; }

    [JsonProperty("lotSummary")]
    public LotSummary LotSummary { get; set; }
    
    [JsonProperty("saleSummary")]
    public SaleSummary SaleSummary { get; set; }

    public int SortOrderIndex { get; set; }

    /// <summary>
    /// Two summaries count as equal when their vehicles' registration numbers match, whatever their
    /// lot, sale or sort index. List.Contains and IndexOf use this through
    /// EqualityComparer&lt;T&gt;.Default.
    /// </summary>
    public bool Equals(InventorySummary? other) => VehicleSummary.RegistrationNumber == other?.VehicleSummary.RegistrationNumber;
}

public class LotSummary
{
    [JsonProperty("masterImage")]
    public string MasterImage { get; set; }

    [JsonProperty("lotNumber")]
    public string LotNumber { get; set; }

    [JsonProperty("lotNote")]
    public string LotNote { get; set; }
    
    [JsonProperty("lotsAway")]
    public int? LotsAway { get; set; }

    [JsonProperty("lotAwayType")]
    public LotAwayType? LotAwayType { get; set; }

    [JsonProperty("lotStatus")]
    public string LotStatusRaw { get; set; }

    [JsonProperty("buyNowPrice")]
    public string BuyNowPrice { get; set; }

    /// <summary>
    /// Recomputed from LotStatusRaw on every read and matched without regard to case, so "Near" and
    /// "NEAR" both give Near, while null or unlisted text gives Unknown.
    /// </summary>
    public TimelineLotStatus LotStatus => TimelineLotStatusFactory.FromRaw(LotStatusRaw);

    /// <summary>
    /// True only when the distance is marked Actual and is exactly zero. A null LotsAway or a null
    /// LotAwayType makes it false, and so does zero with any other type.
    /// </summary>
    public bool IsNow => LotAwayType == Data.BuyerApi.LotAwayType.Actual && LotsAway == 0;
}

public class SaleSummary
{
    [JsonProperty("saleCode")]
    public string SaleCode { get; set; }
    
    [JsonProperty("lolSaleCode")]
    public string LolSaleCode { get; set; }
    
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
    
    [JsonProperty("saleStatus")]
    public string SaleStatus { get; set; }
    
    [JsonProperty("saleChannel")]
    public string SaleChannelRaw { get; set; }

    /// <summary>
    /// Derived from SaleChannelRaw each time it is read rather than stored.
    /// </summary>
    public SaleChannel SaleChannel => SaleChannelFactory.FromRaw(SaleChannelRaw);
}

public class VehicleSummary
{
    [JsonProperty("registrationNumber")]
    public string RegistrationNumber { get; set; }

    [JsonProperty("vehicleType")]
    public string VehicleType { get; set; }
    
    [JsonProperty("vehicleDescription")]
    public string VehicleDescription { get; set; }
    
    [JsonProperty("mileageValue")]
    public int? MileageValue { get; set; }
    
    [JsonProperty("mileageWarranted")]
    public string MileageWarranted { get; set; }
    
    [JsonProperty("capClean")]
    public string CapClean { get; set; }
    
    [JsonProperty("detailsUrl")]
    public string DetailsUrl { get; set; }
    
    [JsonProperty("grade")]
    public string Grade { get; set; }

    [JsonProperty("inventoryID")]
    public string InventoryId { get; set; }
}
