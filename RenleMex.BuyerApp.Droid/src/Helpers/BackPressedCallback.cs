/*
 * Runs a supplied action when the back dispatcher delivers a back press; the base constructor sets
 * whether the callback starts enabled.
 */
using System;
using AndroidX.Activity;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class BackPressedCallback : OnBackPressedCallback
{
    private readonly Action _action;

    public BackPressedCallback(bool enabled, Action action) : base(enabled)
    {
        _action = action;
    }

    public override void HandleOnBackPressed()
    {
        _action();
    }
}
