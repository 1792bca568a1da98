/*
 * Implements the core dispatcher for Android by passing each action to the application's
 * main-thread invoker.
 */
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Threading
{
    public class MainThreadDispatcher : IDispatcher
    {
        public void Dispatch(System.Action action)
        {
            BuyerApp.Current.InvokeOnMainThread(action);
        }
    }
}
