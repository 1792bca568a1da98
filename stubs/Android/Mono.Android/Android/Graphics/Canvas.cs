// Stand-in for Android.Graphics' Canvas, Paint, Path, Bitmap, Typeface, shaders and filters: nothing is drawn; a paint keeps its settings and a bitmap its size, while a path, typeface or shader keeps nothing (see stubs/Android/README.md).
namespace Android.Graphics
{
    public partial class Canvas : Java.Lang.Object
    {
        readonly Bitmap _bitmap;
        int _saveCount;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public int Width => _bitmap?.Width ?? 0;

        public int Height => _bitmap?.Height ?? 0;

        public int Save() => _saveCount++;

        /// <summary>
        /// Extra restores are clamped at zero here, while Android treats restoring more often than
        /// saving as an error.
        /// </summary>
        public void Restore() => _saveCount = Math.Max(0, _saveCount - 1);

        public void Translate(float dx, float dy)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
    }

    public partial class Paint : Java.Lang.Object
    {
        Style _style = Style.Fill;

        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public virtual PaintFlags Flags { get; set; }

        public bool UnderlineText
        {
            get => Flags.HasFlag(PaintFlags.UnderlineText);
            set => Flags = value ? Flags | PaintFlags.UnderlineText : Flags & ~PaintFlags.UnderlineText;
        }

        public Color Color { get; set; } = Color.Black;

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12;

        public Align TextAlign { get; set; } = Align.Left;

        public Typeface Typeface { get; set; }

        public Shader Shader { get; set; }

        public void SetStyle(Style style) => _style = style;

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        public Shader SetShader(Shader shader) => Shader = shader;

        /// <summary>A width estimate: no fonts are measured, each character takes about half the text size.</summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public sealed partial class Align : Java.Lang.Object
        {
            public static Align Left { get; } = new Align();

            public static Align Center { get; } = new Align();
        }

        public sealed partial class Style : Java.Lang.Object
        {
            public static Style Fill { get; } = new Style();
        }
    }

    /// <summary>A path keeps no points: nothing is drawn.</summary>
    public partial class Path : Java.Lang.Object
    {
        public void Reset()
        {
        }

        public void AddRoundRect(float left, float top, float right, float bottom, float rx, float ry, Direction dir)
        {
        }

        public sealed partial class Direction : Java.Lang.Object
        {
            public static Direction Ccw { get; } = new Direction();
        }
    }

    /// <summary>A bitmap of a size, with no pixels kept.</summary>
    public sealed partial class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height) => (Width, Height) = (width, height);

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Any size and config are accepted here; Android throws IllegalArgumentException when
        /// width or height is zero or less.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

        /// <summary>
        /// Does nothing here; on Android a recycled bitmap is marked recycled and can no longer be
        /// drawn.
        /// </summary>
        public void Recycle()
        {
        }

        public sealed partial class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public partial class Typeface : Java.Lang.Object
    {
        // Nothing is drawn, so a typeface keeps neither family nor style.
        Typeface()
        {
        }

        public static Typeface Default { get; } = new Typeface();

        public static Typeface DefaultBold { get; } = new Typeface();

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface();

        /// <summary>
        /// Returns a new object on each call here, while Android returns its cached typeface for
        /// the style, so reference comparisons between calls differ.
        /// </summary>
        public static Typeface DefaultFromStyle(TypefaceStyle style) => Create(Default, style);
    }

    public partial class Shader : Java.Lang.Object
    {
        /// <summary>Nothing is drawn, so the matrix is not kept.</summary>
        public void SetLocalMatrix(Matrix localM)
        {
        }

        public sealed partial class TileMode : Java.Lang.Object
        {
            public static TileMode Clamp { get; } = new TileMode();
        }
    }

    public partial class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile)
        {
        }

        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
        }
    }

    public partial class ColorFilter : Java.Lang.Object
    {
        ColorFilter()
        {
        }
    }

    public enum Format
    {
        Translucent = -3,
        Transparent = -2,
        Opaque = -1,
    }
}
