/*
 * Models the proxy-bid responses: a paged result set of ProxyBidVehicle entries, each combining
 * vehicle details, sale information and bidding information that may nest a ProxyBid. Status-like
 * fields arrive as strings and are stored raw. Small factories turn them into enum values
 * case-insensitively, falling back to Unknown for null or unrecognised text. The computed enum
 * properties read the raw string on every access, so they always reflect its current value.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class ProxyBiddingInfo
{
    [JsonProperty("userCanPlaceBid")]
    public bool UserCanPlaceBid { get; set; }

    [JsonProperty("biddingViewType")]
    public string BiddingViewType { get; set; }

    [JsonProperty("userBidStatus")]
    public string UserBidStatusRaw { get; set; }

    /// <summary>
    /// This property has only a getter, so deserialization never sets it. For example, a raw
    /// "BidActive" is lower-cased to "bidactive" and maps to BidActive.
    /// </summary>
    public ProxyBiddingUserBidStatus UserBidStatus => ProxyBiddingUserBidStatusFactory.FromRaw(UserBidStatusRaw);

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    [JsonProperty("bidIncrement")]
    public int BidIncrement { get; set; }

    [JsonProperty("proxyBid")]
    public ProxyBid ProxyBid { get; set; }
}

public static class ProxyBiddingUserBidStatusFactory
{
    /// <summary>
    /// Lower-cases the input with the invariant culture before matching, so "NOBID" and "NoBid"
    /// both give NoBid. A null input leaves the switch subject null, which only the discard arm
    /// matches, giving Unknown.
    /// </summary>
    public static ProxyBiddingUserBidStatus FromRaw(string apiRawValue) => apiRawValue?.ToLowerInvariant() switch
    {
        "nobid" => ProxyBiddingUserBidStatus.NoBid,
        "bidactive"=> ProxyBiddingUserBidStatus.BidActive,
        _ => ProxyBiddingUserBidStatus.Unknown
    };
}

public class ProxyBid
{
    /// <summary>
    /// Stored as a long, whereas provisional bids use decimal and purchases use double. Moving
    /// amounts between these shapes needs an explicit conversion.
    /// </summary>
    [JsonProperty("amount")]
    public long Amount { get; set; }

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    [JsonProperty("registration")]
    public string Registration { get; set; }

    [JsonProperty("significantFields")]
    public SignificantFields SignificantFields { get; set; }

    [JsonProperty("created")]
    public DateTime Created { get; set; }

    [JsonProperty("expiryDate")]
    public DateTime ExpiryDate { get; set; }

    [JsonProperty("status")]
    public string StatusRaw { get; set; }

    [JsonIgnore] public ProxyBidStatus ProxyBidStatus => ProxyBidStatusFactory.FromRaw(StatusRaw);
}

public class ProxyBidsResults
{
    [JsonProperty("suspendedBidsTotalResults")]
    public int SuspendedBidsTotalResults { get; set; }

    [JsonProperty("totalResults")]
    public int TotalResults { get; set; }

    [JsonProperty("numberOfPages")]
    public int NumberOfPages { get; set; }

    [JsonProperty("links")]
    public IList<Link> Links { get; set; }

    [JsonProperty("vehicles")]
    public List<ProxyBidVehicle> Vehicles { get; set; }

    /// <summary>
    /// This is a list of SortOption items, unlike the single SortOptions object in the purchases
    /// response.
    /// </summary>
    [JsonProperty("sortOptions")]
    public List<SortOption> SortOptions { get; set; }
}

public class ProxyBidVehicle
{
    [JsonProperty("vehicleDetails")]
    public ProxyBidVehicleDetails VehicleDetails { get; set; }

    [JsonProperty("biddingInformation")]
    public ProxyBiddingInformation BiddingInformation { get; set; }

    [JsonProperty("saleInformation")]
    public ProxySalesInformation SaleInformation { get; set; }

    [JsonProperty("links")]
    public IList<Link> Links { get; set; }

    [JsonProperty("images")]
    public List<Image> Images { get; set; }
}

public class ProxySalesInformation
{
    [JsonProperty("startDate")]
    public DateTime StartDate { get; set; }

    [JsonProperty("status")]
    public string SaleStatusRaw { get; set; }

    [JsonIgnore] public SaleStatus SaleStatus => SaleStatusFactory.FromRaw(SaleStatusRaw);

    [JsonProperty("code")]
    public string LolSaleCode { get; set; }

    [JsonProperty("localSaleCode")]
    public string SaleCode { get; set; }

    [JsonProperty("name")]
    public string SaleName { get; set; }
}

public class ProxyBiddingInformation
{
    [JsonProperty("userCanPlaceBid")]
    public bool UserCanPlaceBid { get; set; }

    [JsonProperty("biddingViewType")]
    public string BiddingViewType { get; set; }

    /// <summary>
    /// Unlike ProxyBiddingInfo, this type keeps the user bid status only as the raw string, with no
    /// enum conversion.
    /// </summary>
    [JsonProperty("userBidStatus")]
    public string UserBidStatus { get; set; }

    [JsonProperty("bidIncrement")]
    public int BidIncrement { get; set; }

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    [JsonProperty("proxyBid")]
    public ProxyBid ProxyBid { get; set; }

    /// <summary>
    /// If the JSON has no value for this key, it keeps the struct default, DateTime.MinValue.
    /// </summary>
    [JsonProperty("expiryDate")]
    public System.DateTime ExpiryDate { get; set; }
}

public class ProxyBidVehicleDetails
{
    [JsonProperty("make")]
    public string Make { get; set; }

    [JsonProperty("model")]
    public string Model { get; set; }

    [JsonProperty("vrm")]
    public string Vrm { get; set; }

    [JsonProperty("vehicleType")]
    public string VehicleType { get; set; }

    [JsonProperty("lotNumber")]
    public string LotNumber { get; set; }

    [JsonProperty("significantFields")]
    public SignificantFields SignificantFields { get; set; }

    [JsonProperty("primaryVehicleDescription")]
    public string PrimaryVehicleDescription { get; set; }
}

internal class ProxyBidStatusFactory
{
    /// <summary>
    /// Uses the same case-insensitive matching as the user-bid factory. For example, "Suspended"
    /// maps to Suspended, while null or any other text, such as "expired", maps to Unknown. The
    /// class is internal, so only this assembly can call it.
    /// </summary>
    public static ProxyBidStatus FromRaw(string apiRawValue) => apiRawValue?.ToLowerInvariant() switch
    {
        "active" => ProxyBidStatus.Active,
        "suspended"=> ProxyBidStatus.Suspended,
        "historic" => ProxyBidStatus.Historic,
        _ => ProxyBidStatus.Unknown
    };
}
