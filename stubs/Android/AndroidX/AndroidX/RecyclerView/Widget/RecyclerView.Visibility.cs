// Stand-in for AndroidX's RecyclerView: a layout pass waits while it is not shown, as a gone view is not laid out, and runs once it is.
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            if (posted && IsShown)
                Post(LayOut);
        }
    }
}
