/*
 * Holds the JSON response shapes for delivery quotes, delivery invoices, filter options, search
 * facets and the HPI spec check, each bound by Newtonsoft through its JsonProperty names. Most
 * types are plain data. The logic lies in the few computed properties that turn raw strings into
 * enums or pick a page scope, and these are worked out from the stored values on each read.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

/* DELIVERY QUOTES */

public class DeliveryQuotes
{
    [JsonProperty("quoteId")]
    public string QuoteId { get; set; }

    [JsonProperty("deliveryTermsAndConditionsURL")]
    public string DeliveryTermsAndConditionsURL { get; set; }

    [JsonProperty("branchesDetails")]
    public List<BranchDetails> BranchesDetails { get; set; }

    [JsonProperty("addresses")]
    public List<DeliveryAddress> Addresses { get; set; }

    [JsonProperty("selectedAddress")]
    public string SelectedAddress { get; set; }
    
    /// <summary>
    /// Nullable, so a missing or null total stays null, while the per-branch DeliveryTotal and the
    /// per-vehicle BidAmount are kept as strings exactly as sent.
    /// </summary>
    [JsonProperty("total")]
    public decimal? Total { get; set; }
}

public class BranchDetails
{
    [JsonProperty("branchName")]
    public string BranchName { get; set; }

    [JsonProperty("deliveryTotal")]
    public string DeliveryTotal { get; set; }

    [JsonProperty("vehicles")]
    public List<DeliveryBranchVehicle> Vehicles { get; set; }
}

public class DeliveryBranchVehicle
{
    [JsonProperty("primaryDescription")]
    public string PrimaryDescription { get; set; }
    
    [JsonProperty("vrm")]
    public string VRM { get; set; }

    [JsonProperty("bidAmount")]
    public string BidAmount { get; set; }
}

/* DELIVERY INVOICES */

public class DeliveryVehicleInvoice
{
    [JsonProperty("type")]
    public string InvoiceTypeRaw { get; set; }

    [JsonProperty("isPaid")]
    public bool IsPaid { get; set; }

    [JsonProperty("number")]
    public string Number { get; set; }
    
    /// <summary>
    /// A non-nullable DateTime, so an absent key leaves default(DateTime), while an explicit JSON
    /// null makes Newtonsoft throw during deserialization. The non-nullable decimal amounts below
    /// behave the same way.
    /// </summary>
    [JsonProperty("issuedDate")]
    public DateTime IssuedDate { get; set; }
    
    [JsonProperty("canPay")]
    public bool CanPay { get; set; }
    
    [JsonProperty("breakdownUrl")]
    public string BreakdownUrl { get; set; }
    
    [JsonProperty("unpaidAmount")]
    public decimal UnpaidAmount { get; set; }
    
    [JsonProperty("grossAmount")]
    public decimal GrossAmount { get; set; }

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    [JsonProperty("generateOpenBankingPaymentLink")]
    public string OpenBankingPaymentLink { get; set; }

    [JsonProperty("netAmount")]
    public decimal NetAmount { get; set; }
    
    [JsonProperty("vatAmount")]
    public decimal VatAmount { get; set; }

    [JsonIgnore]
    public InvoiceType InvoiceType => InvoiceTypeFactory.FromRaw(InvoiceTypeRaw);
}

/* FILTERS */

public class DeliveryVehiclesFilterOptions
{
    [JsonProperty("options")]
    public List<SortOption> Options { get; set; }

    [JsonProperty("selected")]
    public List<string> Selected { get; set; }
}

/* FACETS */

public class FacetList
{
    /// <summary>
    /// Wraps a single flat list under "facetList", unlike Facets below, which splits facets into
    /// auction-search, vehicle-search and extra-filter groups.
    /// </summary>
    [JsonProperty("facetList")]
    public List<Facet> Facets { get; set; }
}

public class Facets
{
    [JsonProperty("auctionSearch")]
    public IList<Facet> AuctionFacets { get; set; }
    
    [JsonProperty("vehicleSearch")]
    public IList<Facet> VehicleFacets { get; set; }
    
    [JsonProperty("extraFilters")]
    public IList<Facet> ExtraFilters { get; set; }
}

public class Facet
{
    public class PageScope
    {
        [JsonProperty("scope")]
        public string Scope { get; set; }
        
        /// <summary>
        /// This is the value that BuyerSearchIndex returns for the scope named BuyerSearch.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }
        
        [JsonProperty("label")]
        public string Label { get; set; }
    }
    
    [JsonProperty("label")]
    public string Label { get; set; }
    
    [JsonProperty("type")]
    public string RawType { get; set; }
    
    [JsonProperty("key")]
    public string Key { get; set; }
    
    [JsonProperty("sortOptions")]
    public List<string> SortOptions { get; set; }
    
    [JsonProperty("defaultSortOption")]
    public string DefaultSortOption { get; set; }
    
    [JsonProperty("pageScopes")]
    public List<PageScope> PageScopes { get; set; }

    /// <summary>
    /// Picks the first page scope whose Scope is exactly "BuyerSearch". For example, scopes
    /// [{BuyerSearch, 3}, {Other, 1}] give 3, and a null PageScopes or no match gives null.
    /// </summary>
    public int? BuyerSearchIndex => PageScopes?.FirstOrDefault(ps => ps.Scope == "BuyerSearch")?.Index;

    /// <summary>
    /// Lowercases RawType with the invariant culture before matching, so "Range" and "RANGE" both
    /// map to Range, and "radio" maps to RadioButton. Null or any other text falls to the discard
    /// arm and gives Unknown.
    /// </summary>
    [JsonIgnore]
    public FacetValuesType Type => RawType?.ToLowerInvariant() switch
    {
        "multiselectlist" => FacetValuesType.MultiSelectList,
        "groupedmultiselectlist" => FacetValuesType.GroupedMultiSelectList,
        "range" => FacetValuesType.Range,
        "radio" => FacetValuesType.RadioButton,
        "checkbox" => FacetValuesType.CheckBox,
        _ => FacetValuesType.Unknown
    };
}

public class FacetValues
{
    [JsonProperty("totalResults")]
    public int Total { get; set; }
    
    /// <summary>
    /// Each item holds a facet key and its values, and each value is a description with a result
    /// count.
    /// </summary>
    [JsonProperty("facetItems")]
    public IList<FacetItem> Items { get; set; }
    
    [JsonProperty("additionalInformation")]
    public AdditionalInformation Information { get; set; }
}

public class FacetItem
{
    [JsonProperty("key")]
    public string Key { get; set; }

    [JsonProperty("values")]
    public IList<FacetItemValue> Items { get; set; }
}

public class FacetItemValue
{
    [JsonProperty("description")]
    public string Description { get; set; }
    
    [JsonProperty("count")]
    public int Count { get; set; }
}

public class AdditionalInformation
{
    [JsonProperty("disclaimer")]
    public Disclaimer Disclaimer { get; set; }
}

public class Disclaimer
{
    [JsonProperty("key")]
    public string Key { get; set; }
        
    /// <summary>
    /// The JSON "values" array is bound to FacetName as a list of strings.
    /// </summary>
    [JsonProperty("values")]
    public IList<string> FacetName { get; set; }
}

/* INVENTORY */

public class HpiSpecCheck
{
    /// <summary>
    /// The prices are decimals, so money amounts keep their exact decimal digits rather than binary
    /// floating-point values.
    /// </summary>
    [JsonProperty("optionsPrice")]
    public decimal OptionsPrice { get; set; }

    [JsonProperty("optionsRating")]
    public decimal OptionsRating { get; set; }
        
    [JsonProperty("vehiclePriceWithVat")]
    public decimal VehiclePriceWithVat { get; set; }
        
    [JsonProperty("totalPrice")]
    public decimal TotalPrice { get; set; }
        
    [JsonProperty("specCheckOptions")]
    public List<SpecCheckOption> SpecCheckOptions { get; set; }
}

public class SpecCheckOption
{
    [JsonProperty("shortDescription")]
    public string ShortDescription { get; set; }
        
    [JsonProperty("longDescription")]
    public string LongDescription { get; set; }
        
    [JsonProperty("optionPrice")]
    public decimal OptionPrice { get; set; }
        
    [JsonProperty("basicPrice")]
    public decimal BasicPrice { get; set; }
        
    [JsonProperty("optionKind")]
    public string OptionKind { get; set; }
}
