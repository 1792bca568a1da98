/*
 * Wraps a parameterless action as a dialog dismiss listener, running it whenever the dialog is
 * dismissed, whatever caused the dismissal.
 */
using System;
using Android.Content;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Helpers;

public sealed class AlertDialogDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
{
    private readonly Action _action;

    public AlertDialogDismissListener(Action action)
    {
        _action = action;
    }

    public void OnDismiss(IDialogInterface? dialog)
    {
        _action();
    }
}
