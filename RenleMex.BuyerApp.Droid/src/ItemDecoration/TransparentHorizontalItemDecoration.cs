using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace RenleMex.BuyerApp.Droid.ItemDecoration;

// Visually does nothing, just gives the ability to specify horizontal spaces between items in recycler view
public class TransparentHorizontalItemDecoration : RecyclerView.ItemDecoration
{
    public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
    {
        // View holders that do not implement the interface get no extra offsets.
        if (parent.GetChildViewHolder(view) is not IHorizontalDecoratedViewHolder baseViewHolder)
            return;

        // The start and end values are applied to Left and Right directly, whatever the layout
        // direction.
        outRect.Left = baseViewHolder.StartSeparatorHeightInPixels;
        outRect.Right = baseViewHolder.EndSeparatorHeightInPixels;
    }
}
