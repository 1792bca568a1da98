/*
 * Describes the purchases response. It carries a result count, facets with per-value counts, the
 * purchase items, date range choices, links, sort options and a list of degraded service names.
 * PurchaseItem is a flat record per bought vehicle; its sale channel and invoice type arrive as
 * strings and are mapped to enums on each read. The file also holds shapes for range facets, whose
 * steps have integer bounds with separate unit strings, and for recommended vehicles.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class Purchases
{
    [JsonProperty("totalResultCount")]
    public int TotalResultCount { get; set; }

    [JsonProperty("facets")]
    public List<PurchasesFacet> Facets { get; set; }

    [JsonProperty("results")]
    public List<PurchaseItem> Results { get; set; }

    [JsonProperty("dateRangeOptions")]
    public DateRangeOptions DateRangeOptions { get; set; }

    [JsonProperty("links")]
    public IList<Link> Links { get; set; }

    [JsonProperty("sortOptions")]
    public SortOptions SortOptions { get; set; }

    /// <summary>
    /// Names of services reported as degraded. If the key is absent, Newtonsoft leaves this list
    /// null rather than empty, so check it before iterating.
    /// </summary>
    [JsonProperty("degradedServices")]
    public List<string> DegradedServices { get; set; }
}

public class PurchasesFacet
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("values")]
    public List<PurchasesFacetValue> Values { get; set; }
}

public class PurchasesFacetValue
{
    [JsonProperty("count")]
    public int Count { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }
}

public class PurchaseItem
{
    /// <summary>
    /// Monetary amounts in this class are double. Converting them to decimal for arithmetic or
    /// display needs an explicit cast.
    /// </summary>
    [JsonProperty("bidAmount")]
    public double BidAmount { get; set; }

    [JsonProperty("maximumBidAmount")]
    public double MaximumBidAmount { get; set; }

    [JsonProperty("bidDate")]
    public DateTime BidDate { get; set; }

    [JsonProperty("brandName")]
    public string BrandName { get; set; }

    [JsonProperty("primaryVehicleDescription")]
    public string PrimaryVehicleDescription { get; set; }

    [JsonProperty("secondaryDescription")]
    public string SecondaryDescription { get; set; }

    [JsonProperty("saleTitle")]
    public string SaleTitle { get; set; }

    [JsonProperty("lotNumber")]
    public string LotNumber { get; set; }

    [JsonProperty("vrm")]
    public string Vrm { get; set; }

    [JsonProperty("inventoryId")]
    public string InventoryId { get; set; }

    /// <summary>
    /// A second, string form of the bid time, held next to BidDate and not parsed.
    /// </summary>
    [JsonProperty("bidTimestamp")]
    public string BidTimestamp { get; set; }

    [JsonProperty("vehicleType")]
    public string VehicleType { get; set; }

    [JsonProperty("vin")]
    public string Vin { get; set; }

    [JsonProperty("note")]
    public string Note { get; set; }

    [JsonProperty("saleCode")]
    public string SaleCode { get; set; }

    [JsonProperty("location")]
    public string Location { get; set; }

    [JsonProperty("saleBrandName")]
    public string SaleBrandName { get; set; }

    [JsonProperty("cultureCode")]
    public string CultureCode { get; set; }

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    [JsonProperty("saleDate")]
    public DateTime SaleDate { get; set; }

    [JsonProperty("saleChannel")]
    public string SaleChannelRaw { get; set; }

    /// <summary>
    /// Mapped through SaleChannelFactory. For example, "fixedprice" gives BuyNow, and null or an
    /// unlisted channel gives Unknown.
    /// </summary>
    [JsonIgnore] public SaleChannel SaleChannel => SaleChannelFactory.FromRaw(SaleChannelRaw);

    [JsonProperty("saleType")]
    public string SaleType { get; set; }

    [JsonProperty("sellingDescription")]
    public string SellingDescription { get; set; }

    [JsonProperty("grade")]
    public string Grade { get; set; }

    [JsonProperty("soldPrice")]
    public double SoldPrice { get; set; }

    /// <summary>
    /// A boolean here, whereas ProvisionalBidVehicleDetails reads the same JSON key as a string, so
    /// the two shapes cannot be swapped.
    /// </summary>
    [JsonProperty("mileageWarranted")]
    public bool MileageWarranted { get; set; }

    [JsonProperty("mileageWarrantedDescription")]
    public string MileageWarrantedDescription { get; set; }

    [JsonProperty("mileage")]
    public int Mileage { get; set; }

    [JsonProperty("vatType")]
    public string VatType { get; set; }

    [JsonProperty("masterImageUrl")]
    public string MasterImageUrl { get; set; }

    [JsonProperty("dateRegistered")]
    public DateTime DateRegistered { get; set; }

    [JsonProperty("numberOfDoors")]
    public int NumberOfDoors { get; set; }

    [JsonProperty("bodyType")]
    public string BodyType { get; set; }

    [JsonProperty("fuelType")]
    public string FuelType { get; set; }

    [JsonProperty("gearboxType")]
    public string GearboxType { get; set; }

    [JsonProperty("bodyColour")]
    public string BodyColour { get; set; }

    [JsonProperty("reports")]
    public List<ReportLink> Reports { get; set; }

    [JsonProperty("invoiceType")]
    public string InvoiceTypeRaw { get; set; }

    /// <summary>
    /// InvoiceTypeFactory converts the raw string on every read; the result is not cached.
    /// </summary>
    [JsonIgnore] public InvoiceType InvoiceType => InvoiceTypeFactory.FromRaw(InvoiceTypeRaw);

    [JsonProperty("invoice")]
    public Invoice Invoice { get; set; }

    /// <summary>
    /// The JSON key is "delivery", but the property and its type are named as a delivery status.
    /// </summary>
    [JsonProperty("delivery")]
    public DeliveryStatus DeliveryStatus { get; set; }

    [JsonProperty("isCentralOffsiteLocation")]
    public bool IsCentralOffsiteLocation { get; set; }

    [JsonProperty("saleResultItemIdentifier")]
    public string SaleResultItemIdentifier { get; set; }
}

public class DateRangeOptions
{
    /// <summary>
    /// Each option reuses the Facet type, and Selected holds the chosen option as a plain string.
    /// </summary>
    [JsonProperty("options")] 
    public List<Facet> Options { get; set; }

    [JsonProperty("selected")]
    public string Selected { get; set; }
}

public class DeliveryStatus
{
    [JsonProperty("isEligible")]
    public bool IsEligible { get; set; }

    [JsonProperty("isRevoked")]
    public bool IsRevoked { get; set; }

    [JsonProperty("isOrderReferenceAdded")]
    public bool IsOrderReferenceAdded { get; set; }

    [JsonProperty("orderReference")]
    public string OrderReference { get; set; }
}

/// <summary>
/// Key names the ranged field, TotalResults gives a count for it, and AvailableOptions lists the
/// steps offered.
/// </summary>
public class RangeFacetValues
{
    [JsonProperty("key")]
    public string Key { get; set; }

    [JsonProperty("totalResults")]
    public int TotalResults { get; set; }

    [JsonProperty("availableOptions")]
    public IList<RangeStep> AvailableOptions { get; set; }
}

public class RangeStep
{
    /// <summary>
    /// Integer bounds of one step. Each bound's unit comes as a separate string, so From and To can
    /// carry different units.
    /// </summary>
    [JsonProperty("from")] 
    public int From { get; set; }

    [JsonProperty("to")]
    public int To { get; set; }

    [JsonProperty("count")]
    public int Count { get; set; }

    [JsonProperty("fromUnit")]
    public string FromUnit { get; set; }

    [JsonProperty("toUnit")]
    public string ToUnit { get; set; }
}

public class RecommendedVehicle
{
    [JsonProperty("vrm")]
    public string Vrm { get; set; }

    [JsonProperty("primaryVehicleDescription")]
    public string PrimaryVehicleDescription { get; set; }

    [JsonProperty("imageUrl")]
    public string ImageUrl { get; set; }
}
