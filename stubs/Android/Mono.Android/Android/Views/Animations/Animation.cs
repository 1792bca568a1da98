// Stand-in for Android.Views.Animations: an animation jumps to its end (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public abstract partial class Animation : Java.Lang.Object
    {
        public virtual long Duration { get; set; }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        public virtual void Cancel()
        {
        }

        /// <summary>Host side of View.StartAnimation: the last frame at once.</summary>
        internal void RunToEnd() => ApplyTransformation(1f, new Transformation());

        public partial interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);

            void OnAnimationRepeat(Animation animation);

            void OnAnimationStart(Animation animation);
        }
    }

    public partial class Transformation : Java.Lang.Object
    {
    }

    /// <summary>An animation loaded from the app's anim resources: its frames are not played.</summary>
    public partial class AnimationSet : Animation
    {
        public AnimationSet(bool shareInterpolator)
        {
        }
    }

    public static partial class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new AnimationSet(true);
    }
}
