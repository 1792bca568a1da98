/*
 * Keeps at most one swipeable cell open by closing the tracked cell whenever a different cell
 * starts swiping or opens.
 */
namespace RenleMex.BuyerApp.Core.Views
{
    public class SwipeableCellLifecycleListener : ISwipeableCellLifecycleListener
    {
        public ISwipeableCell CurrentlyOpenCell { get; private set; }

        public void OnCellSwiping(ISwipeableCell swipeableCell)
        {
            // Swiping only closes the other cell. The swiping cell is not tracked until
            // OnCellOpened reports it.
            if (CurrentlyOpenCell != swipeableCell)
            {
                CurrentlyOpenCell?.Close(true);
            }
        }

        public void OnCellOpened(ISwipeableCell swipeableCell)
        {
            if (CurrentlyOpenCell != swipeableCell)
            {
                CurrentlyOpenCell?.Close(true);
                CurrentlyOpenCell = swipeableCell;
            }
        }

        public void OnCellClosed(ISwipeableCell swipeableCell)
        {
            // Only the tracked cell clears the field, so a close reported late by another cell
            // does not drop the open one.
            if (CurrentlyOpenCell == swipeableCell)
                CurrentlyOpenCell = null;
        }
    }
}
