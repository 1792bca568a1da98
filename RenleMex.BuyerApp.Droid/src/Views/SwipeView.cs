/*
 * A swipe-to-reveal row: child 1 slides horizontally over child 0, which is drawn in from the
 * right behind it. Touches pass through a GestureDetector. OnScroll moves the sliding child by
 * each drag step. On release, OnTouchEvent compares the offset with two thresholds, picks full
 * swipe, open or closed, and tells Listener. The SlidingOffset setter is the one place that
 * positions both children, for direct drags and for each frame of the shared ValueAnimator. While
 * a swipe is under way the parent is asked not to intercept touches.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SwipeView : FrameLayout, GestureDetector.IOnGestureListener
    {
        /// <summary>
        /// Name of the animated float. OnSliderAnimationUpdate reads the value back under the same
        /// name.
        /// </summary>
        const string TranslationAnimationKey = "translation";
        /// <summary>
        /// Milliseconds for snap animations. AnimateTranslation restores it after Nudge has set
        /// 700.
        /// </summary>
        const int SlideBackDuration = 300;

        /// <summary>
        /// OnSwipeStarted fires once per gesture. The other three fire on release, exactly one per
        /// release.
        /// </summary>
        public interface IOnSwipeListener
        {
            void OnSwipeStarted();
            void OnOpened();
            void OnClosed();
            void OnFullySwiped();
        }

        GestureDetector _gestureDetector;
        /// <summary>
        /// One animator serves both snaps and nudges. It is cancelled on every touch and before
        /// each new start, so at most one animation drives the offset.
        /// </summary>
        ValueAnimator _layoutAnimator = new ValueAnimator().SetDuration(SlideBackDuration) as ValueAnimator;
        /// <summary>
        /// Set by StartSwipingEvent and cleared on up or cancel, so OnSwipeStarted and the
        /// intercept request happen once per gesture.
        /// </summary>
        bool _swipeStarted;
        float _slidingOffset;
        View _slidingView;
        View _staticView;

        public SwipeView(Context context) : base(context)
        {
            Initialize();
        }

        public SwipeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SwipeView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public IOnSwipeListener Listener { get; set; }

        public Action OnViewTapped { get; set; }

        /// <summary>
        /// Children are cached on first read. The layout needs at least two children, and index
        /// order decides which one slides.
        /// </summary>
        public View SlidingView
        {
            get
            {
                return _slidingView ?? (_slidingView = GetChildAt(1));
            }
        }

        public View StaticView
        {
            get
            {
                return _staticView ?? (_staticView = GetChildAt(0));
            }
        }

        float SlidingOffsetCollapsed
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Open position: the sliding child is moved left by exactly the static child's width,
        /// uncovering it.
        /// </summary>
        float SlidingOffsetExpanded
        {
            get
            {
                return -StaticView.Width;
            }
        }

        /// <summary>
        /// A release left of this counts as a full swipe. Width 1000 gives -700.
        /// </summary>
        float SlidingOffsetFullSwipeTreshold
        {
            get
            {
                return -0.7f * Width;
            }
        }

        float SlidingOffset
        {
            get
            {
                return _slidingOffset;
            }
            set
            {
                _slidingOffset = value.InInterval(-Width, 0);

                SlidingView.SetX(_slidingOffset);

                // Between open and closed, the static child sits flush with the sliding child's
                // right edge. Width 1000 and offset -100 put it at x 900.
                if (_slidingOffset > SlidingOffsetExpanded)
                {
                    StaticView.SetX(SlidingView.GetX() + Width);
                }
                else if (_slidingOffset < SlidingOffsetFullSwipeTreshold)
                {
                    // Past the full-swipe threshold the static child drifts left by a power curve.
                    // Width 1000, static width 200, offset -850: max 300, fraction 150/300 = 0.5,
                    // 0.5^0.3 ≈ 0.81, TranslationX ≈ -650. At offset -1000 it reaches -800.
                    var device1MaxValue = Math.Abs(Width + SlidingOffsetFullSwipeTreshold);
                    var device1CurrentPercentage = Math.Abs(SlidingOffsetFullSwipeTreshold - _slidingOffset) / device1MaxValue;
                    var paralaxOffsetPercentage = (float)Math.Pow(device1CurrentPercentage, 0.3);

                    StaticView.TranslationX = -(Width - StaticView.Width) * paralaxOffsetPercentage;
                }
                else
                {
                    // Between the threshold and the open position the static child rests at its
                    // layout position.
                    StaticView.TranslationX = 0;
                }
            }
        }

        public bool OnDown(MotionEvent e)
        {
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // distanceX is the previous position minus the current one, so a negative value is a
            // rightward drag. When already closed, such a drag moves nothing.
            if (distanceX < 0 && SlidingOffset == 0)
            {
                return false;
            }

            // A swipe starts on a mainly horizontal leftward drag, or on a rightward drag while
            // the row is between open and closed.
            if (IsScrollingLeft(distanceX, distanceY) || (distanceX < 0 && SlidingOffset.IsInInterval(SlidingOffsetExpanded, SlidingOffsetCollapsed)))
            {
                StartSwipingEvent();
            }

            // Subtracting turns a 30px leftward finger move (distanceX 30) into an offset 30
            // further left.
            SlidingOffset -= distanceX;

            return true;
        }

        public void Expand(bool animated = false)
        {
            if (animated)
            {
                AnimateTranslation(SlidingOffsetExpanded);
            }
            else
            {
                SlidingOffset = SlidingOffsetExpanded;
            }
        }

        public void Collapse(bool animated = false)
        {
            if (animated)
            {
                AnimateTranslation(SlidingOffsetCollapsed);
            }
            else
            {
                SlidingOffset = SlidingOffsetCollapsed;
                // The instant close hides the static child here. The animated close hides it in
                // OnSliderAnimationUpdate once the translation reaches 0.
                StaticView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// A hint animation from the current translation to -70 and back to 0 over 700 ms. It goes
        /// through SlidingOffset, so the static child follows.
        /// </summary>
        public void Nudge()
        {
            _layoutAnimator.Cancel();
            _layoutAnimator.SetValues(PropertyValuesHolder.OfFloat(TranslationAnimationKey, SlidingView.TranslationX, -70, 0));
            _layoutAnimator.SetDuration(700);
            _layoutAnimator.Start();
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            OnViewTapped?.Invoke();
            return true;
        }

        /// <summary>
        /// Cancelling first lets a touch stop a running snap. Returning true keeps the whole
        /// gesture coming to this view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            _layoutAnimator.Cancel();
            _gestureDetector.OnTouchEvent(e);

            if (e.ActionMasked == MotionEventActions.Up || e.ActionMasked == MotionEventActions.Cancel)
            {
                _swipeStarted = false;
                Parent.RequestDisallowInterceptTouchEvent(false);

                // Width 1000, static 200: releasing at -750 is a full swipe, at -300 the row
                // animates to open at -200, and at -100 it animates closed.
                if (SlidingOffset < SlidingOffsetFullSwipeTreshold)
                {
                    Collapse(false);
                    Listener?.OnFullySwiped();
                }
                else if (SlidingOffset < SlidingOffsetExpanded)
                {
                    Expand(true);
                    Listener?.OnOpened();
                }
                else
                {
                    Collapse(true);
                    Listener?.OnClosed();
                }
            }

            return true;
        }

        void Initialize()
        {
            _gestureDetector = new GestureDetector(Context, this);
            _layoutAnimator.Update += OnSliderAnimationUpdate;
        }

        void StartSwipingEvent()
        {
            if (!_swipeStarted)
            {
                _swipeStarted = true;
                Listener?.OnSwipeStarted();
                // Stops a scrolling parent from taking over the horizontal drag. It is released
                // again on up or cancel.
                Parent.RequestDisallowInterceptTouchEvent(true);
                // Made visible because a closed row keeps the static child Gone.
                StaticView.Visibility = ViewStates.Visible;
            }
        }

        void OnSliderAnimationUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // Uses the _slidingView field directly, which works because AnimateTranslation and
            // Nudge read SlidingView before starting the animator.
            SlidingOffset = (float)e.Animation.GetAnimatedValue(TranslationAnimationKey);

            if (_slidingView.TranslationX == 0)
            {
                StaticView.Visibility = ViewStates.Gone;
            }
        }

        void AnimateTranslation(float translation)
        {
            _layoutAnimator.Cancel();
            _layoutAnimator.SetValues(PropertyValuesHolder.OfFloat(TranslationAnimationKey, SlidingView.TranslationX, translation));
            _layoutAnimator.SetDuration(SlideBackDuration);
            _layoutAnimator.Start();
        }

        bool IsScrollingLeft(float distanceX, float distanceY)
        {
            // Leftward means positive distanceX. dx 10 and dy 4 gives true; dx 10 and dy 12 gives
            // false.
            return Math.Abs(distanceX) > Math.Abs(distanceY) && distanceX > 0;
        }
    }
}
