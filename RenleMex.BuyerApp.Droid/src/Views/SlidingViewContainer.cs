/*
 * Slides its first child vertically into and out of view from the top or bottom edge by animating
 * the child's TranslationY with one ValueAnimator. After inflation the child is moved one measured
 * height up and the container is set to Gone. ShowAnimated makes the container visible and
 * animates the child to 0, and HideAnimated animates it to one height beyond the anchored edge.
 * Each animation step raises OnAnimation with the visible fraction; when the animation ends, the
 * container stays visible only if the child's translation is exactly 0. With no children, every
 * method and handler returns without doing anything.
 */
using System;

using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Animation.ValueAnimator;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SlidingViewContainer : FrameLayout
    {
        public enum VerticalPosition
        {
            Top,
            Bottom
        }

        private ValueAnimator _translationAnimator;
        private const string TranslationAnimationKey = "translation";

        /// <summary>
        /// This constructor passes no attributes to Initialize, so AnchorPosition keeps its
        /// default.
        /// </summary>
        public SlidingViewContainer(Context context) : base(context)
        {
            Initialize(null);
        }

        public SlidingViewContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public SlidingViewContainer(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(attrs);
        }

        public SlidingViewContainer(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(attrs);
        }

        protected SlidingViewContainer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Top puts the hidden child above the container and Bottom puts it below. The value stays
        /// Top unless the anchorPosition attribute is given.
        /// </summary>
        public VerticalPosition AnchorPosition { get; set; }

        public event EventHandler<AnimationProgressEventArgs> OnAnimation;

        public void ShowAnimated(bool forceAnimation = false)
        {
            if (ChildCount == 0)
            {
                return;
            }

            var child = GetChildAt(0);

            Visibility = ViewStates.Visible;

            // Without forceAnimation, the slide starts from the current TranslationY, such as the
            // offset set in OnFinishInflate or a point reached by an interrupted animation. With
            // it, the child is first placed one measured height past its anchored edge.
            if (forceAnimation)
            {
                child.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                child.TranslationY = AnchorPosition == VerticalPosition.Top ? -child.MeasuredHeight : child.MeasuredHeight;
            }

            _translationAnimator.Cancel();
            _translationAnimator.SetValues(PropertyValuesHolder.OfFloat(TranslationAnimationKey, child.TranslationY, 0));
            _translationAnimator.Start();
        }

        public void HideAnimated(bool forceAnimation = false)
        {
            if (ChildCount == 0)
            {
                return;
            }

            var child = GetChildAt(0);
            child.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            if (forceAnimation)
            {
                child.TranslationY = 0;
            }

            // Target offset on the anchor side: a 200 px child ends at -200 for Top and at 200 for
            // Bottom.
            var value = AnchorPosition == VerticalPosition.Top ? -child.MeasuredHeight : child.MeasuredHeight;

            _translationAnimator.Cancel();
            _translationAnimator.SetValues(PropertyValuesHolder.OfFloat(TranslationAnimationKey, child.TranslationY, value));
            _translationAnimator.Start();
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            if (ChildCount == 0)
            {
                return;
            }

            var child = GetChildAt(0);
            child.Measure(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            child.TranslationY = -child.MeasuredHeight;
            Visibility = ViewStates.Gone;
        }

        private void Initialize(IAttributeSet attrs)
        {
            var attributes = Context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.SlidingViewContainer, 0, 0);
            // Reads the attribute only when it is present, so a missing one leaves AnchorPosition
            // at its previous value. Recycle below releases the styled attributes after reading.
            if (attributes.HasValue(Resource.Styleable.SlidingViewContainer_anchorPosition))
            {
                AnchorPosition = (VerticalPosition)attributes.GetInt(Resource.Styleable.SlidingViewContainer_anchorPosition, (int)VerticalPosition.Top);
            }
            attributes.Recycle();

            _translationAnimator = new ValueAnimator();
            _translationAnimator.SetDuration(300);
            _translationAnimator.Update += (sender, e) =>
            {
                if (ChildCount == 0)
                {
                    return;
                }

                var child = GetChildAt(0);
                child.TranslationY = (float)e.Animation.AnimatedValue;
                // Visible fraction of the child: 1 at translation 0 and 0 at one full height away,
                // so a 200 px child at -50 reports 0.75.
                var percentage = 1 - Math.Abs(child.TranslationY / child.MeasuredHeight);

                OnAnimation?.Invoke(this, new AnimationProgressEventArgs(percentage));
            };

            _translationAnimator.AnimationEnd += (sender, e) =>
            {
                if (ChildCount == 0)
                {
                    return;
                }
                Visibility = GetChildAt(0).TranslationY == 0 ? ViewStates.Visible : ViewStates.Gone;
            };
        }

        public class AnimationProgressEventArgs : EventArgs
        {
            public AnimationProgressEventArgs(float percentage)
            {
                Percentage = percentage;
            }

            public float Percentage { get; }
        }
    }
}
