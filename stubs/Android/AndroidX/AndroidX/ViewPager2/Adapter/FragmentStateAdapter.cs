// Stand-in for AndroidX.ViewPager2.Adapter.FragmentStateAdapter (see stubs/Android/README.md): creates a page's fragment in the given FragmentManager.
using Android.Runtime;
using AndroidX.Fragment.App;

namespace AndroidX.ViewPager2.Adapter
{
    public abstract partial class FragmentStateAdapter : Java.Lang.Object
    {
        internal readonly FragmentManager Manager;

        /// <summary>
        /// The lifecycle argument is not kept, unlike the library's adapter, which observes it.
        /// </summary>
        protected FragmentStateAdapter(FragmentManager fragmentManager, AndroidX.Lifecycle.Lifecycle lifecycle)
        {
            Manager = fragmentManager;
        }

        internal event Action Changed;

        public abstract int ItemCount { get; }

        public abstract AndroidX.Fragment.App.Fragment CreateFragment(int position);

        public virtual long GetItemId(int position) => position;

        public virtual bool ContainsItem(long itemId) => itemId >= 0 && itemId < ItemCount;

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }
}
