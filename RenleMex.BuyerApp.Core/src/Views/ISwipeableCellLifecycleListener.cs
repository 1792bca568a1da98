/*
 * Listener told as a swipeable cell starts swiping, opens and closes, and exposing whichever cell
 * is currently open.
 */
namespace RenleMex.BuyerApp.Core.Views;

public interface ISwipeableCellLifecycleListener
{
	ISwipeableCell CurrentlyOpenCell { get; }
	void OnCellSwiping(ISwipeableCell swipeableCell);
	void OnCellOpened(ISwipeableCell swipeableCell);
	void OnCellClosed(ISwipeableCell swipeableCell);
}
