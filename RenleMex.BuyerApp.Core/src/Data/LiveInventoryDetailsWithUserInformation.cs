using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Data
{
    /// <summary>
    /// Immutable holder that pairs a LiveInventoryDetails with an
    /// InventoriesInterestItemInformation so both travel as one value. Both are set once in the
    /// constructor and are not checked for null.
    /// </summary>
    public class LiveInventoryDetailsWithUserInformation
    {
        public LiveInventoryDetails LiveInventoryDetails { get; }
        public InventoriesInterestItemInformation InventoriesInterestItemInformation { get; }

        public LiveInventoryDetailsWithUserInformation(LiveInventoryDetails liveInventoryDetails, InventoriesInterestItemInformation inventoriesInterestItemInformation)
        {
            LiveInventoryDetails = liveInventoryDetails;

            InventoriesInterestItemInformation = inventoriesInterestItemInformation;
        }
    }
}
