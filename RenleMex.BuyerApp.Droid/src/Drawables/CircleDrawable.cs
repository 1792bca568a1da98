/*
 * Draws a filled circle centered in its bounds, painted with a horizontal linear gradient between
 * two color resources. The gradient shader is rebuilt in OnBoundsChange, so Draw only needs the
 * current bounds and the prepared paint. Both use half the shorter side as the radius, so the
 * gradient spans exactly the circle's diameter.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using RenleMex.BuyerApp.Droid.Extensions;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Drawables
{
    public class CircleDrawable : Drawable
    {
        private readonly Paint _fillPaint = new Paint();
        private readonly Color _gradientColorStart;
        private readonly Color _gradientColorEnd;

        public CircleDrawable(
            Context context,
            int gradientColorStart = Resource.Color.colorCarouselBackgroundProgressStart,
            int gradientColorEnd = Resource.Color.colorCarouselBackgroundProgressEnd)
        {
            _fillPaint.SetStyle(Paint.Style.Fill);
            // Colors are resolved once here, so later resource changes do not reach an existing
            // drawable.
            _gradientColorStart = context.GetColorCompat(gradientColorStart);
            _gradientColorEnd = context.GetColorCompat(gradientColorEnd);
        }

        /// <summary>
        /// Reported as translucent because the area outside the circle is left undrawn.
        /// </summary>
        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
            int cx = Bounds.CenterX();
            int cy = Bounds.CenterY();
            // For example, bounds (0,0,200,100) give center (100,50) and radius 50.
            float radius = System.Math.Min(Bounds.Width(), Bounds.Height()) / 2f;

            canvas.DrawCircle(cx, cy, radius, _fillPaint);
        }

        public override void SetAlpha(int alpha)
        {
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }

        protected override void OnBoundsChange(Rect bounds)
        {
            base.OnBoundsChange(bounds);

            int cx = bounds.CenterX();
            int cy = bounds.CenterY();
            float radius = System.Math.Min(Bounds.Width(), Bounds.Height()) / 2f;

            var gradientHalfWidth = radius;
            // Runs from the circle's left edge to its right edge at center height, x 50 to 150 in
            // the example above; Clamp keeps the end colors beyond those points.
            var linearGradient = new LinearGradient(
                cx - gradientHalfWidth,
                cy,
                cx + gradientHalfWidth,
                cy,
                _gradientColorStart,
                _gradientColorEnd,
                Shader.TileMode.Clamp);
            _fillPaint.SetShader(linearGradient);
        }
    }
}
