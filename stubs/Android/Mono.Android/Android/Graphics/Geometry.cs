// Stand-in for Android.Graphics' Rect and Matrix (see stubs/Android/README.md).
namespace Android.Graphics
{
    public sealed partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public int CenterX() => (Left + Right) >> 1;

        public int CenterY() => (Top + Bottom) >> 1;
    }

    /// <summary>Nothing is drawn, so the operations have nothing to transform.</summary>
    public partial class Matrix : Java.Lang.Object
    {
        public void Reset()
        {
        }

        /// <summary>
        /// The matrix keeps no values in this stub, unlike Android, which post-concatenates the
        /// rotation onto it; only true comes back.
        /// </summary>
        public bool PostRotate(float degrees) => true;

        public bool PostTranslate(float dx, float dy) => true;
    }
}
