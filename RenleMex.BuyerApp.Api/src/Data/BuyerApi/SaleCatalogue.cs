/*
 * Models auction-centre and sale-catalogue responses. These include per-day sale lists with
 * branch, hall, vendor and lot counts, and per-branch catalogue summaries for today and tomorrow.
 * Raw status and channel strings are mapped to enums by two case-insensitive factories, which fall
 * back to Unknown for null or unmatched text. A few computed members answer quick questions, such
 * as whether any catalogue exists or whether a branch has lots.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class AuctionCentreDetails
{
    [JsonProperty("salesToday")]
    public SalesInformation SalesToday { get; set; }

    [JsonProperty("salesTomorrow")]
    public SalesInformation SalesTomorrow { get; set; }
}

public class SalesInformation
{
    [JsonProperty("sales")]
    public IList<Sale> Sales { get; set; }

    /// <summary>
    /// A branch-wide lot count, separate from each sale's own LotsAvailable.
    /// </summary>
    [JsonProperty("lotsAvailableForBranch")]
    public int LotsAvailableForBranch { get; set; }
}

public class Sale
{
    [JsonProperty("publishedSaleCode")]
    public string PublishedSaleCode { get; set; }

    [JsonProperty("publishedSaleName")] 
    public string PublishedSaleName { get; set; }

    [JsonProperty("saleDate")]
    public DateTime SaleDate { get; set; }

    [JsonProperty("branchName")]
    public string BranchName { get; set; }

    [JsonProperty("hallName")]
    public string HallName { get; set; }

    [JsonProperty("lotsAvailable")]
    public int LotsAvailable { get; set; } 

    [JsonProperty("saleStatus")]
    public string SaleCatalogueSaleStatusRaw { get; set; }

    /// <summary>
    /// Recomputed on each read from the raw saleStatus string. For example, "NotStarted" is
    /// lower-cased to "notstarted" and maps to NotStarted.
    /// </summary>
    [JsonIgnore] public SaleCatalogueSaleStatus SaleCatalogueSaleStatus => SaleCatalogueSaleStatusFactory.FromRaw(SaleCatalogueSaleStatusRaw);

    [JsonProperty("vendors")]
    public IList<Vendor> Vendors { get; set; }

    [JsonProperty("currentLot")]
    public string CurrentLot { get; set; }

    [JsonProperty("saleTimelineUrl")]
    public string SaleTimelineUrl { get; set; }

    [JsonProperty("searchUrl")]
    public string SearchUrl { get; set; }

}

public class Vendor
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("lotsAvailable")]
    public int LotsAvailable { get; set; }

    [JsonProperty("searchUrl")]
    public string SearchUrl { get; set; }
}

public static class SaleCatalogueSaleStatusFactory
{
    public static SaleCatalogueSaleStatus FromRaw(string apiRawValue) => apiRawValue?.ToLowerInvariant() switch
    {
        "notstarted" => SaleCatalogueSaleStatus.NotStarted,
        "started"=> SaleCatalogueSaleStatus.Started,
        "ended"=> SaleCatalogueSaleStatus.Ended,
        "deleted" => SaleCatalogueSaleStatus.Deleted,
        _ => SaleCatalogueSaleStatus.Unknown
    };
}

public class SaleCatalogues
{
    [JsonProperty("saleCataloguesToday")]
    public IList<SaleCatalogue> TodayCatalogues { get; set; }

    [JsonProperty("saleCataloguesTomorrow")]
    public IList<SaleCatalogue> TomorrowCatalogues { get; set; }

    /// <summary>
    /// True when either day's list has at least one catalogue. Both lists must be non-null, because
    /// Enumerable.Any throws ArgumentNullException on a null source, and a key missing from the
    /// JSON leaves its list null.
    /// </summary>
    public bool Any() => TodayCatalogues.Any() || TomorrowCatalogues.Any();
}

public class SaleCatalogue
{
    [JsonProperty("branchName")] 
    public string BranchName { get; set; }

    [JsonProperty("branchCode")] 
    public string BranchCode { get; set; }

    [JsonProperty("lotsAvailable")]
    public int LotsAvailable { get; set; }

    /// <summary>
    /// Both zero and negative counts read as no lots available.
    /// </summary>
    public bool HasLotsAvailable => LotsAvailable > 0;

    [JsonProperty("firstSaleDate")]
    public DateTime FirstSaleDate { get; set; }

    [JsonProperty("branchInProgress")]
    public bool BranchInProgress { get; set; }

    [JsonProperty("saleCatalogueDetailUrl")]
    public string SaleCatalogueDetailUrl { get; set; }
}

public static class SaleChannelFactory
{
    /// <summary>
    /// Several wire names differ from their enum names: "tender" gives BidNow, "fixedprice" gives
    /// BuyNow and "internetauction" gives EAuction. "online", "onlineonly" and "onlinelive" are
    /// separate exact matches, and null or any other text gives Unknown.
    /// </summary>
    public static SaleChannel FromRaw(string apiRawValue) => apiRawValue?.ToLowerInvariant() switch
    {
        "tender" => SaleChannel.BidNow,
        "fixedprice"=> SaleChannel.BuyNow,
        "internetauction"=> SaleChannel.EAuction,
        "liveonline" => SaleChannel.LiveOnline,
        "physicalauction" => SaleChannel.Physical,
        "online" => SaleChannel.Online,
        "onlineonly" => SaleChannel.OnlineOnly,
        "onlinelive" => SaleChannel.OnlineLive,
        "inlive" => SaleChannel.InLive,
        "salenowbuynowandproxybidding" => SaleChannel.SaleNowBuyNowAndProxyBidding,
        "salenowproxybiddingonly" => SaleChannel.SaleNowProxyBiddingOnly,
        "trade" => SaleChannel.Trade,
        "physicalandonline" => SaleChannel.PhysicalAndOnline,
        "simulcast" => SaleChannel.Simulcast,
        _ => SaleChannel.Unknown
    };
}
