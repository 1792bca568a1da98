// Stand-in for Android.Views.View's visibility change, told to the view whose visibility changed and to all below it (see stubs/Android/README.md).
namespace Android.Views
{
    public partial class View
    {
        protected internal virtual void DispatchVisibilityChanged(View changedView, ViewStates visibility) => OnVisibilityChanged(changedView, visibility);

        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
        }
    }

    public abstract partial class ViewGroup
    {
        protected internal override void DispatchVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.DispatchVisibilityChanged(changedView, visibility);
            foreach (var child in Children)
                child.DispatchVisibilityChanged(changedView, visibility);
        }
    }
}
