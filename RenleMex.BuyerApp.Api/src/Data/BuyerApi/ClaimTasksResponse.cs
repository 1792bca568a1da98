/*
 * Reads a claim's task listing: the claim's thread id plus its task groups, whose tasks use the
 * CaseTask shape. Raw strings are kept as sent, and typed enums are derived when read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class ClaimTasksResponse
    {
        [JsonProperty("claim")]
        public Claim Claim { get; set; }

        [JsonProperty("taskGroups")]
        public List<ClaimTaskGroup> TaskGroups { get; set; }
    }

    public class ClaimTaskGroup {
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("completionStatus")]
        public string CompletionStatusRaw { get; set; }
        
        [JsonProperty("tasks")]
        public List<CaseTask> Tasks { get; set; }
        
        /// <summary>
        /// JsonIgnore keeps this out of the JSON. It is recomputed from CompletionStatusRaw on
        /// every access and is not stored.
        /// </summary>
        [JsonIgnore]
        public ClaimTaskGroupCompletionStatus CompletionStatus => ClaimTaskGroupCompletionStatusFactory.FromRaw(CompletionStatusRaw);

        /// <summary>
        /// The group type is derived from the group Name, since there is no separate type key.
        /// </summary>
        [JsonIgnore]
        public ClaimTaskGroupType TaskGroupType => ClaimTaskGroupTypeFactory.FromRaw(Name);
    }

    public class Claim
    {
        [JsonProperty("threadId")] 
        public string ThreadId { get; set; }
    }
}
