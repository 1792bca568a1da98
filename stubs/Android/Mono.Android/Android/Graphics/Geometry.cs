// Stand-in for Android.Graphics' Rect, RectF, Point, PointF and Matrix (see stubs/Android/README.md).
namespace Android.Graphics
{
    public sealed partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom) => Set(left, top, right, bottom);

        public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public int CenterX() => (Left + Right) >> 1;

        public int CenterY() => (Top + Bottom) >> 1;

        public float ExactCenterX() => (Left + Right) * 0.5f;

        public float ExactCenterY() => (Top + Bottom) * 0.5f;

        public bool IsEmpty => Left >= Right || Top >= Bottom;

        public void Set(int left, int top, int right, int bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);

        public void Set(Rect src) => Set(src.Left, src.Top, src.Right, src.Bottom);

        public void SetEmpty() => Set(0, 0, 0, 0);

        public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;

        public void Offset(int dx, int dy) => Set(Left + dx, Top + dy, Right + dx, Bottom + dy);

        public void Inset(int dx, int dy) => Set(Left + dx, Top + dy, Right - dx, Bottom - dy);
    }

    public partial class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom) => Set(left, top, right, bottom);

        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;

        public float CenterX() => (Left + Right) * 0.5f;

        public float CenterY() => (Top + Bottom) * 0.5f;

        public void Set(float left, float top, float right, float bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);
    }

    public partial class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y) => (X, Y) = (x, y);

        public int X { get; set; }

        public int Y { get; set; }

        public void Set(int x, int y) => (X, Y) = (x, y);
    }

    public partial class PointF : Java.Lang.Object
    {
        public PointF()
        {
        }

        public PointF(float x, float y) => (X, Y) = (x, y);

        public float X { get; set; }

        public float Y { get; set; }
    }

    /// <summary>Keeps the operations applied to it; nothing is transformed.</summary>
    public partial class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }

        public float TranslateX { get; private set; }

        public float TranslateY { get; private set; }

        public void Reset() => (Rotation, TranslateX, TranslateY) = (0, 0, 0);

        public bool PostRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }

        public bool PostRotate(float degrees, float px, float py) => PostRotate(degrees);

        public bool PostTranslate(float dx, float dy)
        {
            TranslateX += dx;
            TranslateY += dy;
            return true;
        }
    }
}
