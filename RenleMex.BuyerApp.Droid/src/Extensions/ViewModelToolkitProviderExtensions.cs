/*
 * Lets an owner keep a plain view model across configuration changes by storing it inside an
 * AndroidX ViewModel. Get fetches the holder from the provider, which returns the same holder for
 * the same owner, and the holder calls the factory only while it has no model yet. When the owner
 * is cleared for good, the holder disposes the model if it is ISafeDisposable.
 */
using AndroidX.Lifecycle;
using RenleMex.BuyerApp.Core.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static partial class ViewModelToolkitProviderExtensions
    {
        public static T Get<T>(this ViewModelProvider viewModelProvier, System.Func<T> viewModelFactory)
            where T : class
        {
            return ((AndroidViewModelHolder)viewModelProvier.Get(Class.FromType(typeof(AndroidViewModelHolder)))).GetViewModel(viewModelFactory);
        }

        partial class AndroidViewModelHolder : ViewModel
        {
            private object _viewModel;

            /// <summary>
            /// The factory runs at most once per holder; asking later for an unrelated T throws
            /// InvalidCastException.
            /// </summary>
            public T GetViewModel<T>(System.Func<T> viewModelFactory) => (T)(_viewModel ??= viewModelFactory());

            protected override void OnCleared()
            {
                base.OnCleared();

                if (_viewModel is ISafeDisposable safeDisposable)
                {
                    safeDisposable.SafeDispose();
                }
            }
        }
    }
}
