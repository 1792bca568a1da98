/*
 * Relays a swipe layout's lifecycle to a cell listener, passing the same tracked-vehicle view
 * holder each time so the listener knows which cell moved.
 */
using Java.Lang;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using Com.Daimajia.Swipe;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class SwipeListener : Java.Lang.Object, SwipeLayout.ISwipeListener
{
    /// <summary>
    /// Fixed at construction, so events from any layout this listener is attached to are reported
    /// against this holder.
    /// </summary>
    private readonly TrackedVehicleViewHolder _viewHolder;
    private readonly ISwipeableCellLifecycleListener _swipeableCellLifecycleListener;

    public SwipeListener(TrackedVehicleViewHolder viewHolder, ISwipeableCellLifecycleListener swipeableCellLifecycleListener)
    {
        _viewHolder = viewHolder;
        _swipeableCellLifecycleListener = swipeableCellLifecycleListener;
    }

    public void OnClose(SwipeLayout? layout)
    {
        _swipeableCellLifecycleListener.OnCellClosed(_viewHolder);
    }

    public void OnHandRelease(SwipeLayout? layout, float xvel, float yvel)
    {
    }

    /// <summary>
    /// Only open, close and start-open are forwarded, with start-open reported as swiping;
    /// start-close, hand release and offset updates are ignored.
    /// </summary>
    public void OnOpen(SwipeLayout? layout)
    {
        _swipeableCellLifecycleListener.OnCellOpened(_viewHolder);
    }

    public void OnStartClose(SwipeLayout? layout)
    {
    }

    public void OnStartOpen(SwipeLayout? layout)
    {
        _swipeableCellLifecycleListener.OnCellSwiping(_viewHolder);
    }

    public void OnUpdate(SwipeLayout? layout, int leftOffset, int topOffset)
    {
    }
}
