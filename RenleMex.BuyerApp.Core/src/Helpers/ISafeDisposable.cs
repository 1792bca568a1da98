/*
 * Declares one disposal method, SafeDispose, separate from IDisposable.
 */
namespace RenleMex.BuyerApp.Core.Helpers
{
    public interface ISafeDisposable
    {
        void SafeDispose();
    }
}
