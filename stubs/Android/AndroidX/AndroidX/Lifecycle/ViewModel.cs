// Stand-in for AndroidX.Lifecycle's ViewModel, ViewModelStore, IViewModelStoreOwner and ViewModelProvider (see stubs/Android/README.md).
using Android.Runtime;
using Java.Lang;

namespace AndroidX.Lifecycle
{
    public abstract partial class ViewModel : Java.Lang.Object
    {
        protected ViewModel()
        {
        }

        protected virtual void OnCleared()
        {
        }

        internal void Clear() => OnCleared();
    }

    public partial interface IViewModelStoreOwner : IJavaObject
    {
        ViewModelStore ViewModelStore { get; }
    }

    // Keeps its owner's view models until the owner is destroyed for good.
    public partial class ViewModelStore : Java.Lang.Object
    {
        readonly Dictionary<string, ViewModel> _viewModels = new Dictionary<string, ViewModel>();

        internal ViewModel Get(string key) => _viewModels.TryGetValue(key, out var viewModel) ? viewModel : null;

        /// <summary>
        /// The replaced view model's OnCleared is not called here, unlike AndroidX.
        /// </summary>
        internal void Put(string key, ViewModel viewModel) => _viewModels[key] = viewModel;

        public void Clear()
        {
            var viewModels = _viewModels.Values.ToList();
            _viewModels.Clear();
            foreach (var viewModel in viewModels)
                viewModel.Clear();
        }
    }

    public partial class ViewModelProvider : Java.Lang.Object
    {
        readonly ViewModelStore _store;
        readonly IFactory _factory;

        public ViewModelProvider(IViewModelStoreOwner owner, IFactory factory)
        {
            _store = owner.ViewModelStore;
            _factory = factory;
        }

        public virtual Java.Lang.Object Get(Class modelClass)
        {
            // This stub keys on the class's Name, while AndroidX uses the canonical name and
            // throws IllegalArgumentException for local or anonymous classes.
            var key = "androidx.lifecycle.ViewModelProvider.DefaultKey:" + modelClass.Name;
            var viewModel = _store.Get(key);
            if (viewModel == null)
            {
                viewModel = (ViewModel)_factory.Create(modelClass);
                _store.Put(key, viewModel);
            }
            return viewModel;
        }

        public partial interface IFactory : IJavaObject
        {
            Java.Lang.Object Create(Class modelClass);
        }

        public partial class NewInstanceFactory : Java.Lang.Object, IFactory
        {
            public virtual Java.Lang.Object Create(Class modelClass) => modelClass.NewInstance();
        }
    }
}
