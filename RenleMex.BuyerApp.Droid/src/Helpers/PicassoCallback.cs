/*
 * Adapts Picasso's load callback to optional success and error actions; the exception passed on
 * error is dropped, and a missing action is skipped.
 */
using System;
using Java.Lang;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class PicassoCallback : Java.Lang.Object, ICallback
{
    private readonly Action? _success;
    private readonly Action? _error;

    public PicassoCallback(Action? success = null, Action? error = null)
    {
        _success = success;
        _error = error;
    }

    public void OnError(Java.Lang.Exception? exception)
    {
        _error?.Invoke();
    }

    public void OnSuccess()
    {
        _success?.Invoke();
    }
}
