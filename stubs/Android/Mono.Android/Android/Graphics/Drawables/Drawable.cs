// Stand-in for Android.Graphics.Drawables: drawables keep their bounds and colour; nothing is drawn, so tint and colour filter are not kept (see stubs/Android/README.md).
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        protected Drawable()
        {
        }

        public Rect Bounds { get; private set; } = new Rect();

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public abstract int Opacity { get; }

        public virtual int Alpha { get; set; } = 255;

        public abstract void Draw(Canvas canvas);

        public abstract void SetAlpha(int alpha);

        public abstract void SetColorFilter(ColorFilter colorFilter);

        /// <summary>Nothing is drawn, so the tint is not kept.</summary>
        public virtual void SetTint(int tintColor)
        {
        }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            if (left == Bounds.Left && top == Bounds.Top && right == Bounds.Right && bottom == Bounds.Bottom)
                return;
            Bounds = new Rect(left, top, right, bottom);
            OnBoundsChange(Bounds);
        }

        protected virtual void OnBoundsChange(Rect bounds)
        {
        }
    }

    /// <summary>A drawable read from the app's resources (their drawables are blank).</summary>
    internal sealed partial class ResourceDrawable : Drawable
    {
        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; private set; }

        public override int Opacity => Color.A == 255 ? (int)Format.Opaque : Color.A == 0 ? (int)Format.Transparent : (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        /// <summary>
        /// Replaces the colour's alpha outright and leaves the Alpha property at 255; Android
        /// scales the alpha of a base colour it keeps, so the alpha can be restored.
        /// </summary>
        public override void SetAlpha(int alpha) => Color = new Color(Color.R, Color.G, Color.B, alpha);

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    public partial class ShapeDrawable : Drawable
    {
        /// <summary>
        /// The shape is not kept here; Android keeps it for drawing.
        /// </summary>
        public ShapeDrawable(Shape s)
        {
        }

        public Paint Paint { get; } = new Paint();

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    /// <summary>Keeps its states in order.</summary>
    public partial class StateListDrawable : Drawable
    {
        readonly List<(int[] StateSet, Drawable Drawable)> _states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => _states.Add((stateSet, drawable));

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    public partial class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The bitmap is not kept, so IntrinsicWidth and IntrinsicHeight stay -1, where Android
        /// derives them from the bitmap's size.
        /// </summary>
        public BitmapDrawable(Bitmap bitmap)
        {
        }

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    public partial interface IAnimatable : IJavaObject
    {
        void Start();

        void Stop();
    }
}
