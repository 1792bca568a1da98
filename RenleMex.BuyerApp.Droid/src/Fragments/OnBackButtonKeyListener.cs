/*
 * Runs a supplied action when a dialog sees the Back key released, and consumes that event.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class OnBackButtonKeyListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
    {
        private Action _action;

        public OnBackButtonKeyListener(Action action)
        {
            _action = action;
        }

        public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            var backButtonPressedDown = (e.Action == KeyEventActions.Up) && (keyCode == Keycode.Back);

            // Down events and other keys return false, which leaves them unhandled for the dialog.
            if (!backButtonPressedDown)
                return false;

            _action.Invoke();
            return true;
        }
    }
}
