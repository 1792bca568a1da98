/*
 * Models the detailed view of one inventory item and works out from its links and sale details
 * what the buyer can do. Each URL property takes the href of the first link with a given relation,
 * and the flags combine those URLs with the sale's source system, channel and date.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class InventoryDetails
{
    [JsonProperty("vehicleDetails")]
    public VehicleDetails VehicleDetails { get; set; }

    [JsonProperty("lotDetails")]
    public LotDetails LotDetails { get; set; }
    
    [JsonProperty("saleDetails")]
    public SaleDetails SaleDetails { get; set; }

    [JsonProperty("links")]
    public List<Link> Links { get; set; }
    
    [JsonProperty("hpi")]
    public HpiSpecCheck Hpi { get; set; }
    
    [JsonIgnore]
    public bool HasBiddingInfoUrl => !string.IsNullOrEmpty(BiddingInfoUrl);
    
    [JsonIgnore]
    public bool HasProxyBiddingInfoUrl => !string.IsNullOrEmpty(ProxyBiddingInfoUrl);
    
    [JsonIgnore]
    public string? BiddingInfoUrl => Links.FirstOrDefault(link => link.Rel == "biddingInfo")?.Href;
    
    [JsonIgnore]
    public string? ProxyBiddingInfoUrl => Links.FirstOrDefault(link => link.Rel == "proxybiddingInfo")?.Href;
    
    [JsonIgnore]
    public string? ProxyBidUrl => Links.FirstOrDefault(link => link.Rel == "proxybid")?.Href;
    
    /// <summary>
    /// The buyer may view the lot but has no proxy bidding on it, so there is no proxy bidding
    /// information to load.
    /// </summary>
    [JsonIgnore]
    public bool ViewingButBidding => !HasProxyBiddingInfoUrl;

    [JsonIgnore]
    public bool HasBidUrl => !string.IsNullOrEmpty(BidUrl);
    [JsonIgnore]
    public string? BidUrl => Links.FirstOrDefault(link => link.Rel == "bid")?.Href;
    [JsonIgnore]
    public bool IsPublished => this.SaleDetails.SourceSystem == "LiveOnline";

    [JsonIgnore] 
    public bool IsInLolOrEAuctionSale => this.SaleDetails.SaleChannel == SaleChannel.LiveOnline || this.SaleDetails.SaleChannel == SaleChannel.EAuction; 
    
    [JsonIgnore] 
    public bool IsInSaleToday => this.SaleDetails.SaleDate.Date == DateTime.Now.Date;
    [JsonIgnore] 
    public bool IsInPublishedLolSaleToday => IsPublished && IsInLolOrEAuctionSale && IsInSaleToday;
}

public class LotDetails
{
    [JsonProperty("lotNumber")]
    public string LotNumber { get; set; }
    
    [JsonProperty("lotsAway")] 
    public int? LotsAway { get; set; }
    
    [JsonProperty("lotNote")]
    public string LotNote { get; set; }
    
    [JsonProperty("images")]
    public List<Image> Images { get; set; }
}
