using AndroidX.Lifecycle;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static partial class ViewModelToolkitProviderExtensions
    {
        /// <summary>
        /// The one holder of the provider, whatever kind of view model it keeps.
        /// </summary>
        internal static T GetFromHolder<T>(ViewModelProvider viewModelProvier, System.Func<T> viewModelFactory)
        {
            return ((AndroidViewModelHolder)viewModelProvier.Get(Class.FromType(typeof(AndroidViewModelHolder)))).GetViewModel(viewModelFactory);
        }

        partial class AndroidViewModelHolder
        {
            /// <summary>
            /// The factory runs only while the holder keeps no view model yet.
            /// </summary>
            public T GetViewModel<T>(System.Func<T> viewModelFactory)
            {
                if (_viewModel == null)
                    _viewModel = viewModelFactory();

                return (T)_viewModel;
            }
        }
    }

    /// <summary>
    /// Get for the view models built on MvvmLight's ViewModelBase, kept as the toolkit ones are.
    /// </summary>
    public static class ViewModelProviderExtensions
    {
        public static T Get<T>(this ViewModelProvider viewModelProvier, System.Func<T> viewModelFactory)
            where T : GalaSoft.MvvmLight.ViewModelBase
        {
            return ViewModelToolkitProviderExtensions.GetFromHolder(viewModelProvier, viewModelFactory);
        }
    }
}
