/*
 * Forwards each activity result, possibly null, unchanged to a C# action, letting a delegate serve
 * as the AndroidX activity-result callback.
 */
using System;
using AndroidX.Activity.Result;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class OnActivityResultCallback : Java.Lang.Object, IActivityResultCallback
{
    private readonly Action<Java.Lang.Object> _action;

    public OnActivityResultCallback(Action<Java.Lang.Object> action)
    {
        _action = action;
    }
    
    public void OnActivityResult(Java.Lang.Object? result)
    {
        _action(result);
    }
}
