// Stand-in for Android.Text's TextPaint and StaticLayout: a paint for text, and a laid-out text that keeps its lines (see stubs/Android/README.md).
using Android.Graphics;
using Java.Lang;

namespace Android.Text
{
    public partial class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(PaintFlags flags) : base(flags)
        {
        }

        public TextPaint(Paint p) : base(p)
        {
        }

        public int LinkColor { get; set; }

        public int BgColor { get; set; }
    }

    public abstract partial class Layout : Java.Lang.Object
    {
        public virtual int Height => 0;

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    /// <summary>Splits the text at line breaks and where the paint's width estimate passes the width; draws nothing.</summary>
    public partial class StaticLayout : Layout
    {
        StaticLayout(string text, TextPaint paint, int width)
        {
            Text = text;
            Paint = paint;
            Width = width;
            LineCount = text.Split('\n').Sum(line => Math.Max(1, (int)System.Math.Ceiling(paint.MeasureText(line) / System.Math.Max(1, width))));
        }

        public string Text { get; }

        public TextPaint Paint { get; }

        public int Width { get; }

        public int LineCount { get; }

        public override int Height => (int)System.Math.Ceiling(LineCount * Paint.TextSize * 1.2f);

        public sealed partial class Builder : Java.Lang.Object
        {
            readonly string _text;
            readonly TextPaint _paint;
            readonly int _width;

            Builder(string text, TextPaint paint, int width) => (_text, _paint, _width) = (text, paint, width);

            public static Builder Obtain(ICharSequence source, int start, int end, TextPaint paint, int width) => new Builder(source.ToString().Substring(start, end - start), paint, width);

            public static Builder Obtain(string source, int start, int end, TextPaint paint, int width) => new Builder(source.Substring(start, end - start), paint, width);

            public StaticLayout Build() => new StaticLayout(_text, _paint, _width);
        }
    }
}
