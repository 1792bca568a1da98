// Stand-in for Android.Graphics.Drawables: drawables keep their bounds, colour, tint and resource (see stubs/Android/README.md).
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        protected Drawable()
        {
        }

        protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Rect Bounds { get; private set; } = new Rect();

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public abstract int Opacity { get; }

        public virtual int Alpha { get; set; } = 255;

        public int? Tint { get; private set; }

        public ColorFilter ColorFilter { get; private set; }

        public abstract void Draw(Canvas canvas);

        public abstract void SetAlpha(int alpha);

        public abstract void SetColorFilter(ColorFilter colorFilter);

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(color, mode));

        public virtual void SetTint(int tintColor) => Tint = tintColor;

        public void SetBounds(int left, int top, int right, int bottom)
        {
            var bounds = new Rect(left, top, right, bottom);
            if (bounds.Left == Bounds.Left && bounds.Top == Bounds.Top && bounds.Right == Bounds.Right && bounds.Bottom == Bounds.Bottom)
                return;
            Bounds = bounds;
            OnBoundsChange(bounds);
        }

        public void SetBounds(Rect bounds) => SetBounds(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);

        protected virtual void OnBoundsChange(Rect bounds)
        {
        }

        public virtual Drawable Mutate() => this;

        public virtual void InvalidateSelf()
        {
        }

        internal void KeepColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
    }

    /// <summary>A drawable read from the app's resources: it keeps its resource id.</summary>
    public partial class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId) => ResourceId = resourceId;

        public int ResourceId { get; }

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => KeepColorFilter(colorFilter);
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color) => Color = color;

        public Color Color { get; set; }

        public override int Opacity => Color.A == 255 ? (int)Format.Opaque : Color.A == 0 ? (int)Format.Transparent : (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Color = new Color(Color.R, Color.G, Color.B, alpha);

        public override void SetColorFilter(ColorFilter colorFilter) => KeepColorFilter(colorFilter);
    }

    public partial class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }

        public float CornerRadius { get; set; }

        public override int Opacity => (int)Format.Translucent;

        public void SetColor(int argb) => Color = new Color(argb);

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Color color)
        {
        }

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => KeepColorFilter(colorFilter);
    }

    public partial class ShapeDrawable : Drawable
    {
        public ShapeDrawable()
        {
        }

        public ShapeDrawable(Shape s) => Shape = s;

        public Shape Shape { get; set; }

        public Paint Paint { get; } = new Paint();

        public override int Opacity => (int)Format.Translucent;

        public override int IntrinsicWidth => IntrinsicWidthValue;

        public override int IntrinsicHeight => IntrinsicHeightValue;

        int IntrinsicWidthValue { get; set; } = -1;

        int IntrinsicHeightValue { get; set; } = -1;

        public void SetIntrinsicWidth(int width) => IntrinsicWidthValue = width;

        public void SetIntrinsicHeight(int height) => IntrinsicHeightValue = height;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Paint.Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => Paint.ColorFilter = colorFilter;
    }

    /// <summary>Keeps its states in order; the first whose state set matches is the current one.</summary>
    public partial class StateListDrawable : Drawable
    {
        readonly List<(int[] StateSet, Drawable Drawable)> _states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => _states.Add((stateSet, drawable));

        public int StateCount => _states.Count;

        public Drawable GetStateDrawable(int index) => _states[index].Drawable;

        public int[] GetStateSet(int index) => _states[index].StateSet;

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => KeepColorFilter(colorFilter);
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) => Bitmap = bitmap;

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter) => KeepColorFilter(colorFilter);
    }

    public partial interface IAnimatable : IJavaObject
    {
        bool IsRunning { get; }

        void Start();

        void Stop();
    }
}
