/*
 * Implements a slide-to-act control: the user drags a sliding area to the right by its left-side
 * icon. Releasing past the middle raises Slid and animates the area to its end, while releasing
 * earlier animates it back. Dragging writes the area's X directly on each Move event, whereas the
 * release animation runs one shared ValueAnimator that writes TranslationX through
 * OnSliderAnimationUpdate. Setting Enabled hides or shows the area through a converter, cancels
 * that animator and returns the area to the start.
 */
using System;

using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Droid.Extensions;
using static Android.Animation.ValueAnimator;
using static Android.Views.View;
using static RenleMex.BuyerApp.Droid.Helpers.BindingConverters;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SlidingControl : RelativeLayout
    {
        #region FIELDS

        private RelativeLayout _slidingLayout;
        private TextView _slidingControlBottomText;
        private TextView _slidingControlSlidingText;
        private ImageView _slidingImageView;

        private const string TranslationAnimationKey = "translation";
        private const int SlideBackDuration = 300;

        private ValueAnimator _layoutAnimator = new ValueAnimator();
        /// <summary>
        /// Finger X captured on Down and subtracted on every Move, so the grabbed point stays under
        /// the finger. For example, a touch at 20 px followed by a move to 120 px puts the area at
        /// X 100.
        /// </summary>
        private float _draggingHorizontalOffset;

        #endregion

        #region CONSTRUCTOR

        public SlidingControl(Context context) : base(context)
        {
            Initialize();
        }

        public SlidingControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SlidingControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public SlidingControl(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        protected SlidingControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion

        #region PROPERTIES

        public override bool Enabled
        {
            get => base.Enabled;

            set
            {
                base.Enabled = value;

                _slidingLayout.Visibility = VisibilityInvisibleConverter(value);
                // Cancelling first keeps a running animation from overwriting the reset position
                // on its next update.
                _layoutAnimator.Cancel();
                ResetSlider();
            }
        }

        public string SlidingControlSlidingText
        {
            get => _slidingControlSlidingText.Text;
            set => _slidingControlSlidingText.Text = value;
        }

        public string SlidingControlBottomText
        {
            get => _slidingControlBottomText.Text;
            set => _slidingControlBottomText.Text = value;
        }

        public Color BottomTextColor
        {
            get => new(_slidingControlBottomText.CurrentTextColor);
            set => _slidingControlBottomText.SetTextColor(value);
        }

        public event EventHandler Slid;

        private float SlidingViewMinimumX => 0;

        /// <summary>
        /// Rightmost X, where the icon sits against the area's right edge: an area width of 400 and
        /// an icon width of 80 give 320.
        /// </summary>
        private float SlidingViewMaximumX => _slidingLayout.Width - _slidingImageView.Width;

        /// <summary>
        /// Width is an int, so this halves with integer division before becoming a float: 401 gives
        /// 200.
        /// </summary>
        private float SlidingThresholdX => _slidingLayout.Width / 2;

        public void ResetSlider()
        {
            _slidingLayout.SetX(SlidingViewMinimumX);
        }

        #endregion

        #region HELPERS

        private void Initialize()
        {
            (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.SliderView, this, true);

            _slidingLayout = FindViewById<RelativeLayout>(Resource.Id.sliding_area);
            _slidingControlBottomText = FindViewById<TextView>(Resource.Id.sliding_text);
            _slidingControlSlidingText = FindViewById<TextView>(Resource.Id.sliding_control_text);
            _slidingImageView = FindViewById<ImageView>(Resource.Id.sliding_icon);

            Background = Context.GetDrawableCompat(Resource.Drawable.shape);
            ClipToOutline = true;

            Touch += OnViewTouched;
            _layoutAnimator.Update += OnSliderAnimationUpdate;
        }

        private void OnSliderAnimationUpdate(object sender, AnimatorUpdateEventArgs e)
        {
            _slidingLayout.TranslationX = (float)e.Animation.GetAnimatedValue(TranslationAnimationKey);
        }

        private void OnViewTouched(object sender, TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    // Only a Down within the icon's width from the left edge starts a drag. When a
                    // Down is left unhandled, Android sends this view no Move or Up events for
                    // that gesture.
                    if (e.Event.GetX() < _slidingImageView.Width)
                    {
                        _draggingHorizontalOffset = e.Event.GetX();
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    break;
                case MotionEventActions.Move:
                    _slidingLayout.SetX((e.Event.GetX() - _draggingHorizontalOffset).InInterval(SlidingViewMinimumX, SlidingViewMaximumX));
                    break;
                case MotionEventActions.Up:
                    // Compares the finger position, not the area's X, with the threshold. With a
                    // 400 px area, releasing at 250 raises Slid and then animates to the maximum.
                    if (e.Event.GetX() > SlidingThresholdX)
                    {
                        Slid?.Invoke(this, EventArgs.Empty);
                        AnimateTranslation(SlidingViewMaximumX);
                    }
                    else
                    {
                        AnimateTranslation(SlidingViewMinimumX);
                    }
                    break;
            }
        }

        private void AnimateTranslation(float translation)
        {
            _layoutAnimator.Cancel();

            // Duration scales with the area's distance from the start relative to half the width.
            // X 100 with a threshold of 200 gives 100 * 300 / 200 = 150 ms, and X 320 gives 480
            // ms; the result is truncated to whole milliseconds.
            _layoutAnimator.SetDuration((long)(_slidingLayout.GetX() * SlideBackDuration / SlidingThresholdX));
            _layoutAnimator.SetValues(PropertyValuesHolder.OfFloat(TranslationAnimationKey, _slidingLayout.TranslationX, translation));
            _layoutAnimator.Start();
        }

        #endregion
    }
}
