/*
 * Runs a callback once, on the first layout change of the view it is registered on, then
 * unregisters itself. Removing the listener first means a layout triggered by the callback does
 * not call it again; a view that is not a T reaches the callback as null.
 */
using System;
using Android.Views;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public class OnLayoutChangeListener<T> : Java.Lang.Object, View.IOnLayoutChangeListener
        where T : View
    {
        private readonly Action<T> _callback;

        public OnLayoutChangeListener(Action<T> callback)
        {
            _callback = callback;
        }

        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            v.RemoveOnLayoutChangeListener(this);
            _callback(v as T);
        }
    }
}
