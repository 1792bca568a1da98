/*
 * Exposes a current GUID string and an UpdateGuid operation to change it.
 */
namespace RenleMex.BuyerApp.Core.Helpers
{
    public interface IGuidContainer
    {
        string CurrentGuid { get; }
        void UpdateGuid();
    }
}
