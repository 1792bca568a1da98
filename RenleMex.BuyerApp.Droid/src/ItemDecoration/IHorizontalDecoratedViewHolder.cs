/*
 * Each view holder supplies its own start and end separator sizes in pixels.
 */
namespace RenleMex.BuyerApp.Droid.ItemDecoration
{
    public interface IHorizontalDecoratedViewHolder
    {
        int StartSeparatorHeightInPixels { get; }
        int EndSeparatorHeightInPixels { get; }
    }
}
