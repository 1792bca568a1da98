/*
 * Read-only access to one configuration string, the AppCenterToken.
 */
namespace RenleMex.BuyerApp.Droid.Configuration
{
    public interface IPlatformConfiguration
    {
        string AppCenterToken { get; }
    }
}
