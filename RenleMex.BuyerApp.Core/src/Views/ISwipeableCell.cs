/*
 * A swipeable cell that can be closed, animated unless false is passed.
 */
namespace RenleMex.BuyerApp.Core.Views;

public interface ISwipeableCell
{
	void Close(bool animated = true);
}
