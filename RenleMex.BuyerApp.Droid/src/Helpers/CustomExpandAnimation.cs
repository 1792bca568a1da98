/*
 * Animation whose per-frame transformation is delegated to a settable action that receives the
 * interpolated time and the transformation; with no action set, each frame changes nothing.
 */
using System;
using Android.Views.Animations;
using Animation = Android.Views.Animations.Animation;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class CustomExpandAnimation : Animation
{
    public Action<float, Transformation>? ApplyTransformationAction { get; set; }


    protected override void ApplyTransformation(float interpolatedTime, Transformation t)
    {
        ApplyTransformationAction?.Invoke(interpolatedTime, t);
    }
}
