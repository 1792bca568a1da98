// Stand-in for AndroidX RecyclerView's layout managers and item animators: they keep their settings; nothing is laid out or animated.
using Android.Content;

namespace AndroidX.RecyclerView.Widget
{
    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // Any orientation is kept here, while AndroidX rejects values other than Horizontal
            // and Vertical.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public virtual int Orientation { get; set; }

        public virtual bool ReverseLayout { get; set; }

        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams() => Orientation == Horizontal
            ? new RecyclerView.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.MatchParent)
            : new RecyclerView.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
    }

    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            // Any count is kept here, while AndroidX throws IllegalArgumentException when it is
            // below 1.
            SpanCount = spanCount;
        }

        public virtual int SpanCount { get; set; }
    }

    public abstract partial class SimpleItemAnimator : RecyclerView.ItemAnimator
    {
        public virtual bool SupportsChangeAnimations { get; set; } = true;
    }

    public partial class DefaultItemAnimator : SimpleItemAnimator
    {
    }
}
