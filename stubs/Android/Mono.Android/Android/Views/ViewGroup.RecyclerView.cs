// Stand-in for Android.Views.ViewGroup's layout animation listener, which the app sets on a RecyclerView (see stubs/Android/README.md).
namespace Android.Views
{
    public abstract partial class ViewGroup
    {
        /// <summary>Kept; no layout animation runs, so it is not called.</summary>
        public Android.Views.Animations.Animation.IAnimationListener LayoutAnimationListener { get; set; }
    }
}
