/*
 * Lets a managed Action serve as a ViewPropertyAnimator end action by wrapping it in a Java
 * Runnable, which the animator runs once the animation ends.
 */
using System;
using Android.Animation;
using Android.Runtime;
using Android.Views.Animations;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class ViewPropertyAnimatorExtensions
    {
        public static Android.Views.ViewPropertyAnimator WithEndAction(this Android.Views.ViewPropertyAnimator self, Action action)
        {
            return self.WithEndAction(new Java.Lang.Runnable(action));
        }
    }
}
