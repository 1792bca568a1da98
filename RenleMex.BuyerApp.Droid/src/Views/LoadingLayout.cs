/*
 * Draws a moving shimmer placeholder in place of its children while Loading is true. Each layout
 * pass rebuilds a path of rounded rectangles from the child views' bounds. Each draw then fills
 * that path with a three-stop gradient that an animator slides sideways. Setting Loading to false
 * pauses the animator and lets normal child drawing resume.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;
using Paint = Android.Graphics.Paint;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class LoadingLayout : Android.Widget.FrameLayout
    {
        /// <summary>
        /// Starts true, so the shimmer shows from the first draw.
        /// </summary>
        private bool _loading = true;
        public bool Loading
        {
            get { return _loading; }
            set
            {
                _loading = value;
                if (value)
                {
                    _animator.Start();
                }
                else
                {
                    _animator.Pause();
                }

                Invalidate();
            }
        }
        private Paint _fillPaint = new Paint();
        private Path _path = new Path();
        private Matrix _gradientMatrix = new Matrix();
        private ValueAnimator _animator =  ValueAnimator.OfFloat(new float[] { 0f, 1f });

        public LoadingLayout(Context context) : base(context) { Initialize(); }
        public LoadingLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public LoadingLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(); }
        public LoadingLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Initialize(); }
        protected LoadingLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            var colors = new int[]
                {
                    AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(this.Context.Resources, Resource.Color.loading_shimmer, Context.Theme),
                    AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(this.Context.Resources, Resource.Color.loading_highlight, Context.Theme),
                    AndroidX.Core.Content.Resources.ResourcesCompat.GetColor(this.Context.Resources, Resource.Color.loading_shimmer, Context.Theme),
                };
            // The gradient spans the full width at mid-height, with the highlight stop between two
            // shimmer stops; Clamp extends the shimmer colour past both ends.
            _fillPaint.SetShader(new LinearGradient(0.0f, h / 2, w, h / 2,
                colors, null, Shader.TileMode.Clamp));

            // The band travels from two widths left of the view to two widths right, e.g. -1000 to
            // 1000 for a 500-pixel-wide view, so the sweep starts and ends well outside the bounds
            // even after rotation.
            _animator.SetValues(PropertyValuesHolder.OfInt("dx", new int[] { -2 * w, 2 * w }));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Children can move on any layout, so the path is cleared and rebuilt rather than
            // appended to.
            _path.Reset();
            GenerateLoadingRects();
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            if (!Loading)
            {
                base.DispatchDraw(canvas);
                return;
            }

            // The animator does not repeat, so each finished run is restarted here, which keeps
            // the shimmer looping while loading.
            if (!_animator.IsStarted)
            {
                _animator.Start();
            }

            _gradientMatrix.Reset();
            // Rotation tilts the band, and translation then shifts it by the animator's current
            // dx.
            _gradientMatrix.PostRotate(30.0f);
            _gradientMatrix.PostTranslate((int)_animator.GetAnimatedValue(("dx")), 0);
            _fillPaint.Shader.SetLocalMatrix(_gradientMatrix);

            canvas.DrawPath(_path, _fillPaint);
            Invalidate();
        }

        private void Initialize()
        {
            _fillPaint.Color = Color.ParseColor("#F6F6F6");
            _fillPaint.SetStyle(Paint.Style.Fill);
            _animator.SetDuration(1500);

            _animator.Update += (e, args) => Invalidate();
        }

        /// <summary>
        /// Walks the child views and adds a rounded rect for each leaf view (X, Y, Width and Height) to the path.
        /// Views tagged as loading text end at half of this layout's width; views tagged as loading begin are skipped.
        /// </summary>
        private void GenerateLoadingRects(ViewGroup viewGroup = null, float offsetX = 0, float offsetY = 0)
        {
            if (viewGroup == null)
            {
                viewGroup = this;
            }

            for (int i = 0; i < viewGroup.ChildCount; i++)
            {
                var child = viewGroup.GetChildAt(i);

                // Interpolation turns a missing tag into a string, so the comparisons below need
                // no null checks.
                var tag = $"{child.GetTag(Resource.Id.LoadingTag)}";

                // Offsets add up each parent's Left and Top, so every rectangle is in this
                // layout's coordinates: a group at (16, 40) holding a child at (8, 4) sized 100×20
                // yields a rect from (24, 44) to (124, 64). A ViewGroup with the begin tag is not
                // descended into, so its subtree adds nothing.
                if (child is ViewGroup childViewGroup && tag != Context.GetString(Resource.String.LoadingBeginTag))
                {
                    GenerateLoadingRects(childViewGroup, offsetX + childViewGroup.Left, offsetY + childViewGroup.Top);
                    continue;
                }

                // This value is the rectangle's right edge, and text-tagged views always end at
                // half this layout's width, whatever their own size.
                var width = tag == Context.GetString(Resource.String.LoadingTextTag) ? Width / 2 : offsetX + child.Left + child.Width;

                if (tag == Context.GetString(Resource.String.LoadingBeginTag)) continue;

                _path.AddRoundRect(
                    offsetX + child.Left,
                    offsetY + child.Top,
                    width,
                    offsetY + child.Top + child.Height,
                    8f,
                    8f,
                    Path.Direction.Ccw);
            }
        }
    }
}
