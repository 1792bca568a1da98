/*
 * Holds the Newtonsoft.Json shapes for a vehicle under a provisional bid. ProvisionalBidVehicle
 * combines vehicle details, bidding information and sale information, each read from the JSON key
 * in its attribute. Two members are computed rather than read: the master image address is picked
 * from the image list, and the bid status is derived from the raw status string each time it is
 * read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.ApiClient.Data;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class ProvisionalBidVehicle
{
    [JsonProperty("vehicleDetails")] 
    public ProvisionalBidVehicleDetails VehicleDetails { get; set; }
    
    [JsonProperty("biddingInformation")] 
    public ProvisionalBiddingInformation BiddingInformation { get; set; }

    [JsonProperty("saleInformation")]
    public ProvisionalSalesInformation SaleInformation { get; set; }

    [JsonProperty("links")] 
    public IList<Link> Links { get; set; }

    [JsonProperty("userNote")]
    public string UserNote { get; set; }

    [JsonProperty("images")]
    public List<Image> Images { get; set; }

    /// <summary>
    /// Takes the first image flagged as master. A null image list, no flagged image, or a flagged
    /// image with a null address all give an empty string, so this property never returns null.
    /// </summary>
    [JsonIgnore] public string MasterImageUri => Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;
}

public class ProvisionalSalesInformation
{
    /// <summary>
    /// The JSON key "code" fills LolSaleCode and "localCode" fills SaleCode, so the property names
    /// do not line up with the wire names.
    /// </summary>
    [JsonProperty("code")]
    public string LolSaleCode { get; set; }

    [JsonProperty("localCode")]
    public string SaleCode { get; set; }

    [JsonProperty("date")]
    public DateTime SaleDate { get; set; }
}

public class ProvisionalBidVehicleDetails
{
    [JsonProperty("mileage")]
    public int Mileage { get; set; }

    [JsonProperty("mileageWarranted")]
    public string MileageWarranted { get; set; }

    [JsonProperty("grade")]
    public string Grade { get; set; }

    [JsonProperty("reportUrls")]
    public List<ReportLink> ReportUrls { get; set; }

    [JsonProperty("vrm")]
    public string RegistrationNumber { get; set; }

    [JsonProperty("vehicleType")]
    public string VehicleType { get; set; }

    [JsonProperty("assessment")]
    public VehicleAssessment Assessment { get; set; }

    [JsonProperty("make")]
    public string Make { get; set; }

    [JsonProperty("model")]
    public string Model { get; set; }

    [JsonProperty("primaryVehicleDescription")]
    public string PrimaryVehicleDescription { get; set; }
}

public class ProvisionalBiddingInformation
{
    [JsonProperty("amount")]
    public decimal Amount { get; set; }

    [JsonProperty("currencyCode")]
    public string CurrencyCode { get; set; }

    /// <summary>
    /// Kept as the wire string. BidStatus below converts it on every read without caching, so
    /// assigning StatusRaw changes BidStatus at once.
    /// </summary>
    [JsonProperty("status")]
    public string StatusRaw { get; set; }

    [JsonProperty("reservePrice")]
    public string ReservePrice { get; set; }

    [JsonIgnore] public BidStatus BidStatus => BidStatusFactory.FromRaw(StatusRaw);
}
