/*
 * Builds a ViewModelProvider whose NewInstanceFactory creates view models through their
 * parameterless constructors.
 */
using AndroidX.Lifecycle;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public static class ViewModelProviders
    {
        public static ViewModelProvider Of(IViewModelStoreOwner viewModelStoreOwner)
        {
            return new ViewModelProvider(viewModelStoreOwner, new ViewModelProvider.NewInstanceFactory());
        }
    }
}
