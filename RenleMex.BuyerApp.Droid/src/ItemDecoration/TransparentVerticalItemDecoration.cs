using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace RenleMex.BuyerApp.Droid.ItemDecoration;

// Visually does nothing, just gives the ability to specify vertical spaces between items in recycler view
public class TransparentVerticalItemDecoration : RecyclerView.ItemDecoration
{
    public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
    {
        // View holders that do not implement the interface get no extra offsets.
        if (parent.GetChildViewHolder(view) is not IVerticalDecoratedViewHolder baseViewHolder)
            return;

        outRect.Top = baseViewHolder.TopSeparatorHeightInPixels;
        outRect.Bottom = baseViewHolder.BottomSeparatorHeightInPixels;
    }
}
