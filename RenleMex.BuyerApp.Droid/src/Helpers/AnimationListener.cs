/*
 * Turns optional start and end callbacks into an animation listener, so callers can react to those
 * two events without subclassing.
 */
using System;
using Android.Views.Animations;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class AnimationListener : Java.Lang.Object, Animation.IAnimationListener
{
    private readonly Action? _animationStart;
    private readonly Action? _animationEnd;

    public AnimationListener(Action? animationStart = null, Action? animationEnd = null)
    {
        _animationStart = animationStart;
        _animationEnd = animationEnd;
    }

    public void OnAnimationEnd(Animation? animation)
    {
        _animationEnd?.Invoke();
    }

    /// <summary>
    /// Repeats are ignored, and a null start or end callback is simply skipped.
    /// </summary>
    public void OnAnimationRepeat(Animation? animation)
    {
    }

    public void OnAnimationStart(Animation? animation)
    {
        _animationStart?.Invoke();
    }
}
