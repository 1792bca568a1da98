// Stand-in for Android.Text's TextPaint and StaticLayout: a paint for text, and a laid-out text that counts its lines (see stubs/Android/README.md).
using Android.Graphics;

namespace Android.Text
{
    public partial class TextPaint : Paint
    {
        public TextPaint(PaintFlags flags) : base(flags)
        {
        }

        public int LinkColor { get; set; }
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
        readonly TextPaint _paint;
        readonly int _lineCount;

        StaticLayout(string text, TextPaint paint, int width)
        {
            _paint = paint;
            _lineCount = text.Split('\n').Sum(line => Math.Max(1, (int)Math.Ceiling(paint.MeasureText(line) / Math.Max(1, width))));
        }

        public override int Height => (int)Math.Ceiling(_lineCount * _paint.TextSize * 1.2f);

        public sealed partial class Builder : Java.Lang.Object
        {
            readonly string _text;
            readonly TextPaint _paint;
            readonly int _width;

            Builder(string text, TextPaint paint, int width) => (_text, _paint, _width) = (text, paint, width);

            public static Builder Obtain(string source, int start, int end, TextPaint paint, int width) => new Builder(source.Substring(start, end - start), paint, width);

            public StaticLayout Build() => new StaticLayout(_text, _paint, _width);
        }
    }
}
