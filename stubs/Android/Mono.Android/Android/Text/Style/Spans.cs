// Stand-in for Android.Text.Style's spans: they keep what they were made with (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Text.Style
{
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        protected CharacterStyle()
        {
        }

        protected CharacterStyle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract partial class MetricAffectingSpan : CharacterStyle
    {
        public virtual void UpdateMeasureState(TextPaint textPaint) => UpdateDrawState(textPaint);
    }

    /// <summary>A span a tap on the text runs: OnClick is called by the host's tap on it.</summary>
    public abstract partial class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan()
        {
        }

        protected ClickableSpan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnClick(View widget);

        public override void UpdateDrawState(TextPaint ds)
        {
            ds.Color = new Color(ds.LinkColor);
            ds.UnderlineText = true;
        }
    }

    /// <summary>A link: a tap views its address (Intent.ActionView).</summary>
    public partial class URLSpan : ClickableSpan
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        protected URLSpan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual string URL { get; }

        public override void OnClick(View widget) =>
            widget.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }

    public partial class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(int color) => ForegroundColor = color;

        public int ForegroundColor { get; }

        public override void UpdateDrawState(TextPaint tp) => tp.Color = new Color(ForegroundColor);
    }

    public partial class RelativeSizeSpan : MetricAffectingSpan
    {
        public RelativeSizeSpan(float proportion) => SizeChange = proportion;

        public float SizeChange { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.TextSize *= SizeChange;
    }

    public partial class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan(TypefaceStyle style) => Style = style;

        public TypefaceStyle Style { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.SetTypeface(Typeface.Create(ds.Typeface, Style));
    }

    public partial class TypefaceSpan : MetricAffectingSpan
    {
        public TypefaceSpan(string family) => Family = family;

        public TypefaceSpan(Typeface typeface) => Typeface = typeface;

        public string Family { get; }

        public Typeface Typeface { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.SetTypeface(Typeface ?? Typeface.Create(Family, TypefaceStyle.Normal));
    }

    public partial class UnderlineSpan : CharacterStyle
    {
        public override void UpdateDrawState(TextPaint ds) => ds.UnderlineText = true;
    }
}
