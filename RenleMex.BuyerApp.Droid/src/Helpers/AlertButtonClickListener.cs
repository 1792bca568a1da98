/*
 * Wraps a parameterless action as a dialog button click listener; the dialog and which-button
 * arguments are ignored, so one instance can serve any button.
 */
using System;
using Android.Content;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Helpers;

public sealed class AlertButtonClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
{
    private readonly Action _action;

    public AlertButtonClickListener(Action action)
    {
        _action = action;
    }
    
    public void OnClick(IDialogInterface? dialog, int which)
    {
        _action();
    }
}
