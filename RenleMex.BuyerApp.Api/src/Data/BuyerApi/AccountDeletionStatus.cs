/*
 * Holds the service's flag saying whether deletion of the buyer's account was requested.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class AccountDeletionStatus
    {
        [JsonProperty("deletionRequested")]
        public bool DeletionRequested { get; set; }
    }
}
