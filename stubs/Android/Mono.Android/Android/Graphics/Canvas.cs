// Stand-in for Android.Graphics' Canvas, Paint, Path, Bitmap, Typeface, shaders and filters: they keep their settings and draw nothing (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Graphics
{
    public partial class Canvas : Java.Lang.Object
    {
        int _saveCount;

        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }

        public int Width => Bitmap?.Width ?? 0;

        public int Height => Bitmap?.Height ?? 0;

        public int Save() => _saveCount++;

        public void Restore() => _saveCount = Math.Max(0, _saveCount - 1);

        public void RestoreToCount(int saveCount) => _saveCount = saveCount;

        public void Translate(float dx, float dy)
        {
        }

        public void Rotate(float degrees)
        {
        }

        public void Scale(float sx, float sy)
        {
        }

        public bool ClipRect(Rect rect) => true;

        public bool ClipPath(Path path) => true;

        public void DrawColor(Color color)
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

        public void DrawRect(Rect r, Paint paint)
        {
        }

        public void DrawRect(RectF rect, Paint paint)
        {
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    public partial class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public Paint(Paint paint)
        {
            (Flags, Color, StrokeWidth, TextSize, _style, TextAlign, Typeface, Shader) =
                (paint.Flags, paint.Color, paint.StrokeWidth, paint.TextSize, paint._style, paint.TextAlign, paint.Typeface, paint.Shader);
        }

        Style _style = Style.Fill;

        public virtual PaintFlags Flags { get; set; }

        public bool AntiAlias
        {
            get => Flags.HasFlag(PaintFlags.AntiAlias);
            set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias;
        }

        public bool UnderlineText
        {
            get => Flags.HasFlag(PaintFlags.UnderlineText);
            set => Flags = value ? Flags | PaintFlags.UnderlineText : Flags & ~PaintFlags.UnderlineText;
        }

        public Color Color { get; set; } = Color.Black;

        public int Alpha
        {
            get => Color.A;
            set => Color = new Color(Color.R, Color.G, Color.B, value);
        }

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12;

        public Align TextAlign { get; set; } = Align.Left;

        public Typeface Typeface { get; set; }

        public Shader Shader { get; set; }

        public ColorFilter ColorFilter { get; set; }

        public Style GetStyle() => _style;

        public void SetStyle(Style style) => _style = style;

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        public Shader SetShader(Shader shader) => Shader = shader;

        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;

        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);

        /// <summary>A width estimate: no fonts are measured, each character takes about half the text size.</summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Set(0, (int)-TextSize, (int)MeasureText(text.Substring(start, end - start)), 0);

        public sealed partial class Align : Java.Lang.Object
        {
            Align(string name) => Name = name;

            public string Name { get; }

            public static Align Left { get; } = new Align("LEFT");

            public static Align Center { get; } = new Align("CENTER");

            public static Align Right { get; } = new Align("RIGHT");

            public override string ToString() => Name;
        }

        public sealed partial class Style : Java.Lang.Object
        {
            Style(string name) => Name = name;

            public string Name { get; }

            public static Style Fill { get; } = new Style("FILL");

            public static Style Stroke { get; } = new Style("STROKE");

            public static Style FillAndStroke { get; } = new Style("FILL_AND_STROKE");

            public override string ToString() => Name;
        }
    }

    public partial class Path : Java.Lang.Object
    {
        public bool IsEmpty { get; private set; } = true;

        public void Reset() => IsEmpty = true;

        public void MoveTo(float x, float y) => IsEmpty = false;

        public void LineTo(float x, float y) => IsEmpty = false;

        public void Close()
        {
        }

        public void AddRoundRect(RectF rect, float[] radii, Direction dir) => IsEmpty = false;

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) => IsEmpty = false;

        public void AddRoundRect(float left, float top, float right, float bottom, float[] radii, Direction dir) => IsEmpty = false;

        public void AddRoundRect(float left, float top, float right, float bottom, float rx, float ry, Direction dir) => IsEmpty = false;

        public void AddRect(float left, float top, float right, float bottom, Direction dir) => IsEmpty = false;

        public void AddCircle(float x, float y, float radius, Direction dir) => IsEmpty = false;

        public sealed partial class Direction : Java.Lang.Object
        {
            Direction(string name) => Name = name;

            public string Name { get; }

            public static Direction Cw { get; } = new Direction("CW");

            public static Direction Ccw { get; } = new Direction("CCW");
        }
    }

    /// <summary>A bitmap of a size, with no pixels kept.</summary>
    public sealed partial class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height, Config config) => (Width, Height, BitmapConfig) = (width, height, config);

        public int Width { get; }

        public int Height { get; }

        public Config BitmapConfig { get; }

        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.BitmapConfig);

        public void Recycle() => IsRecycled = true;

        public sealed partial class Config : Java.Lang.Object
        {
            Config(string name) => Name = name;

            public string Name { get; }

            public static Config Argb8888 { get; } = new Config("ARGB_8888");

            public static Config Rgb565 { get; } = new Config("RGB_565");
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
        Typeface(string familyName, TypefaceStyle style) => (FamilyName, Style) = (familyName, style);

        public string FamilyName { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold => Style.HasFlag(TypefaceStyle.Bold);

        public bool IsItalic => Style.HasFlag(TypefaceStyle.Italic);

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);

        public static Typeface SansSerif { get; } = Default;

        public static Typeface Monospace { get; } = new Typeface("monospace", TypefaceStyle.Normal);

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName ?? Default.FamilyName, style);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface((family ?? Default).FamilyName, style);

        public static Typeface DefaultFromStyle(TypefaceStyle style) => Create(Default, style);
    }

    public partial class Shader : Java.Lang.Object
    {
        public Matrix LocalMatrix { get; private set; }

        public void SetLocalMatrix(Matrix localM) => LocalMatrix = localM;

        public sealed partial class TileMode : Java.Lang.Object
        {
            TileMode(string name) => Name = name;

            public string Name { get; }

            public static TileMode Clamp { get; } = new TileMode("CLAMP");

            public static TileMode Repeat { get; } = new TileMode("REPEAT");

            public static TileMode Mirror { get; } = new TileMode("MIRROR");
        }
    }

    public partial class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile) => Colors = new[] { color0, color1 };

        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile) => Colors = colors;

        public int[] Colors { get; }
    }

    public partial class ColorFilter : Java.Lang.Object
    {
    }

    public partial class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) => (Color, Mode) = (color, mode);

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public sealed partial class Mode : Java.Lang.Object
        {
            Mode(string name) => Name = name;

            public string Name { get; }

            public static Mode SrcIn { get; } = new Mode("SRC_IN");

            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");

            public static Mode Multiply { get; } = new Mode("MULTIPLY");

            public static Mode Clear { get; } = new Mode("CLEAR");
        }
    }

    public enum Format
    {
        Unknown = 0,
        Translucent = -3,
        Transparent = -2,
        Opaque = -1,
    }
}
