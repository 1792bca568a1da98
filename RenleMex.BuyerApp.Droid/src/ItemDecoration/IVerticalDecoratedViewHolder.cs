/*
 * Each view holder supplies its own top and bottom separator sizes in pixels.
 */
namespace RenleMex.BuyerApp.Droid.ItemDecoration
{
    public interface IVerticalDecoratedViewHolder
    {
        int TopSeparatorHeightInPixels { get; }
        int BottomSeparatorHeightInPixels { get; }
    }
}
