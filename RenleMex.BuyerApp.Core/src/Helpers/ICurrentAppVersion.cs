/*
 * Gives the running app's version string and its integer version code.
 */
namespace RenleMex.BuyerApp.Core.Helpers
{
    public interface ICurrentAppVersion
    {
        string Version { get; }
        int VersionCode { get; }
    }
}
