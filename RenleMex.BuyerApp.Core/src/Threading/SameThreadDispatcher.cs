/*
 * Runs each dispatched action at once on the calling thread and does nothing when the action is
 * null.
 */
using System;


namespace RenleMex.BuyerApp.Core.Threading
{
    public class SameThreadDispatcher : IDispatcher
    {
        public void Dispatch(Action action)
        {
            action?.Invoke();
        }
    }
}
