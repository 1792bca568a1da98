/*
 * Passes the vertical delta of each RecyclerView scroll event to a callback given at construction,
 * ignoring horizontal movement.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    public class OnScrollListener : RecyclerView.OnScrollListener
    {
        private Action<int> _scrollAction;
        public OnScrollListener(Action<int> scrollAction)
        {
            _scrollAction = scrollAction;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // dy is positive when scrolling down.
            _scrollAction.Invoke(dy);
        }
    }
}
