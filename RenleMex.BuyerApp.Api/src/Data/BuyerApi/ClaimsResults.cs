/*
 * Models a page of claims from the buyer API: a total count, links, the claims themselves and a
 * list of strings under degradedServices. Each ClaimItem nests a case, a sale and a vehicle. The
 * case holds one task whose contact type, like the case status fields, stays a raw string and is
 * turned into an enum on read through the FromRaw factories. Non-nullable value fields keep their
 * defaults when their keys are missing.
 */
using System.Collections.Generic;
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class ClaimsResults
    {
        /// <summary>
        /// This count is read from the payload rather than counted, so nothing here makes it equal
        /// Claims.Count. A missing key leaves it at 0.
        /// </summary>
        [JsonProperty("totalResultCount")]
        public int TotalResultCount { get; set; }
        
        [JsonProperty("links")]
        public IList<Link> Links { get; set; }
        
        [JsonProperty("claims")]
        public List<ClaimItem> Claims { get; set; }

        /// <summary>
        /// Null when the key is absent; any entries pass through unparsed.
        /// </summary>
        [JsonProperty("degradedServices")]
        public List<string> DegradedServices { get; set; }
    }

    public class ClaimItem {

        [JsonProperty("group")]
        public string Group { get; set; }

        [JsonProperty("case")]
        public ClaimCase Case { get; set; }
        
        [JsonProperty("sale")]
        public ClaimedSale Sale { get; set; }
        
        [JsonProperty("vehicle")]
        public ClaimedVehicle Vehicle { get; set; }
    }

    public class ClaimCase
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
        
        [JsonProperty("number")]
        public string Number { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
        
        /// <summary>
        /// Non-nullable, so a missing createdOn leaves DateTime.MinValue rather than null, and a
        /// missing date can't be told apart from that value.
        /// </summary>
        [JsonProperty("createdOn")]
        public System.DateTime CreatedOn { get; set; }
        
        [JsonProperty("completionStatus")]
        public string CompletionStatusRaw { get; set; }
        
        [JsonProperty("task")]
        public CaseTask Task { get; set; }

        /// <summary>
        /// Recomputed on every read from CompletionStatusRaw, through the same factory that
        /// ClaimTaskGroup uses.
        /// </summary>
        [JsonIgnore]
        public ClaimTaskGroupCompletionStatus CompletionStatus => ClaimTaskGroupCompletionStatusFactory.FromRaw(CompletionStatusRaw);

        /// <summary>
        /// Unlike ClaimTaskGroup, which types its Name, this types the case Status. A status such
        /// as "Investigation" maps to Investigation, and any other status maps to Unknown.
        /// </summary>
        [JsonIgnore]
        public ClaimTaskGroupType TaskGroupType => ClaimTaskGroupTypeFactory.FromRaw(Status);
    }

    public class CaseTask 
    {
        [JsonProperty("subject")]
        public string Subject { get; set; }
      
        /// <summary>
        /// A plain bool, so a missing isClosed reads as false.
        /// </summary>
        [JsonProperty("isClosed")]
        public bool IsClosed { get; set; }
        
        [JsonProperty("descriptions")]
        public CaseTaskDescription Descriptions { get; set; }
        
        [JsonProperty("createdOn")]
        public System.DateTime CreatedOn { get; set; }
        
        [JsonProperty("contact")]
        public TaskContact Contact { get; set; }
    }
    
    public class TaskContact
    {
        [JsonProperty("type")]
        public string ContactTypeRaw { get; set; }
        
        [JsonProperty("action")]
        public string Action { get; set; }
        
        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Derived from the contact's type string on every read. An unknown or null type yields
        /// ClaimTaskType.Unknown.
        /// </summary>
        [JsonIgnore]
        public ClaimTaskType TaskType => ClaimTaskTypeFactory.FromRaw(ContactTypeRaw);
    }
    
    public class CaseTaskDescription
    {
        /// <summary>
        /// These two keys are capitalised, unlike the camel-case keys elsewhere; Json.NET still
        /// matches them regardless of case when reading.
        /// </summary>
        [JsonProperty("Primary")]
        public string Primary { get; set; }
        
        [JsonProperty("Secondary")]
        public string Secondary { get; set; }
    }

    public class ClaimedSale {
        [JsonProperty("location")]
        public string Location { get; set; }
        
        /// <summary>
        /// Nullable, unlike the CreatedOn of the case and the task, so a missing sale date stays
        /// null.
        /// </summary>
        [JsonProperty("date")]
        public System.DateTime? Date { get; set; }
    }

    public class ClaimedVehicle {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }
        
        /// <summary>
        /// Taken from the payload as sent; nothing here derives it from Vrm.
        /// </summary>
        [JsonProperty("nonWhiteSpaceVrm")]
        public string NonWhiteSpaceVrm { get; set; }
        
        [JsonProperty("specification")]
        public ClaimedVehicleSpecification Specification { get; set; }
        
        [JsonProperty("declaration")]
        public ClaimedVehicleDeclaration Declaration { get; set; }
        
        [JsonProperty("odometer")]
        public ClaimedVehicleOdometer Odometer { get; set; }

        [JsonProperty("reports")]
        public List<ReportLink> Reports { get; set; }
    }
    
    public class ClaimedVehicleOdometer
    {
        /// <summary>
        /// Nullable, so a missing reading is null, not 0. Warranty below is a plain bool and
        /// defaults to false.
        /// </summary>
        [JsonProperty("reading")]
        public int? Reading { get; set; }
        
        [JsonProperty("warranty")]
        public bool Warranty { get; set; }
    }

    public class ClaimedVehicleDeclaration
    {
        [JsonProperty("sellingDescription")] 
        public string SellingDescription { get; set; }
        
        [JsonProperty("grade")]
        public string Grade { get; set; }
    }

    public class ClaimedVehicleSpecification {
        [JsonProperty("make")]
        public string Make { get; set; }
        
        [JsonProperty("model")]
        public string Model { get; set; }
        
        [JsonProperty("bodyType")]
        public string BodyType { get; set; }
        
        [JsonProperty("derivative")]
        public string Derivative { get; set; }
    }
}
