/*
 * Extends the transparent vertical decoration, which reserves separator space above and below
 * items, by filling that space with a solid color. After the children are drawn, each visible
 * child whose view holder declares a positive top or bottom separator height gets a rectangle of
 * that height, inset horizontally by the item's margins and any declared padding.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ItemDecoration;

public class FilledVerticalItemDecoration : TransparentVerticalItemDecoration
{
    private readonly Paint _paint;

    public FilledVerticalItemDecoration(Color color)
    {
        _paint = new Paint {Color = color};
    }

    public FilledVerticalItemDecoration(Context context, int colorRes)
    {
        _paint = new Paint {Color = context.GetColorCompat(colorRes)};
    }
    
    public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
    {
        // Only attached children are visited, so separators are drawn just for items currently on
        // screen.
        var childCount = parent.ChildCount;
        for (var i = 0; i < childCount; i++)
        {
            var childView = parent.GetChildAt(i);
            var viewHolder = parent.GetChildViewHolder(childView);
            DrawTopSeparatorIfNeeded(c, viewHolder);
            DrawBottomSeparatorIfNedded(c, viewHolder);
        }
    }

    private void DrawTopSeparatorIfNeeded(Canvas canvas, RecyclerView.ViewHolder viewHolder)
    {
        var baseViewHolder = viewHolder as IVerticalDecoratedViewHolder;
        if (baseViewHolder is not {TopSeparatorHeightInPixels: > 0})
            return;

        var lp = (RecyclerView.LayoutParams) viewHolder.ItemView.LayoutParameters;

        // The strip ends at the item's top margin; for example, Top 200, TopMargin 8 and height 4
        // draw from 188 to 192.
        DrawSeparator(canvas,
            viewHolder,
            viewHolder.ItemView.Top - lp.TopMargin - baseViewHolder.TopSeparatorHeightInPixels,
            baseViewHolder.TopSeparatorHeightInPixels);
    }

    private void DrawBottomSeparatorIfNedded(Canvas canvas, RecyclerView.ViewHolder viewHolder)
    {
        var baseViewHolder = viewHolder as IVerticalDecoratedViewHolder;
        if (baseViewHolder is not {BottomSeparatorHeightInPixels: > 0})
            return;

        var lp = (RecyclerView.LayoutParams) viewHolder.ItemView.LayoutParameters;

        // The strip starts just below the bottom margin; for example, Bottom 500, BottomMargin 8
        // and height 4 draw from 508 to 512.
        DrawSeparator(canvas,
            viewHolder,
            viewHolder.ItemView.Bottom + lp.BottomMargin,
            baseViewHolder.BottomSeparatorHeightInPixels);
    }

    private void DrawSeparator(Canvas canvas, RecyclerView.ViewHolder viewHolder, int top, int height)
    {
        // Holders without the padding interface get zero padding, so the rectangle spans the
        // item's width between its margins.
        var paddingViewHolder = viewHolder as IVerticalDecoratedViewHolderWithHorizontalPadding;
        var leftPadding = paddingViewHolder?.LeftPaddingInPixels ?? 0;
        var rightPadding = paddingViewHolder?.RightPaddingInPixels ?? 0;

        var lp = (RecyclerView.LayoutParams) viewHolder.ItemView.LayoutParameters;

        canvas.DrawRect(
            left: viewHolder.ItemView.Left + lp.LeftMargin + leftPadding,
            top: top,
            right: viewHolder.ItemView.Right - lp.RightMargin - rightPadding,
            bottom: top + height,
            paint: _paint);
    }
}
