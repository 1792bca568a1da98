/*
 * Extends the vertical separator contract with left and right padding in pixels.
 */
namespace RenleMex.BuyerApp.Droid.ItemDecoration
{
    public interface IVerticalDecoratedViewHolderWithHorizontalPadding : IVerticalDecoratedViewHolder
    {
        int LeftPaddingInPixels { get; }
        int RightPaddingInPixels { get; }
    }
}
