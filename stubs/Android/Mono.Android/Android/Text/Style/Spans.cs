// Stand-in for Android.Text.Style's spans: they keep what they were made with and apply it to a TextPaint; a link views its address when tapped (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Text.Style
{
    public abstract partial class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    /// <summary>A span a tap on the text runs: OnClick is called by the host's tap on it.</summary>
    public abstract partial class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(View widget);

        public override void UpdateDrawState(TextPaint ds)
        {
            ds.Color = new Color(ds.LinkColor);
            ds.UnderlineText = true;
        }
    }

    /// <summary>A link: a tap views its address (Intent.ActionView) in the app that takes it; with none (an empty address, say) nothing opens.</summary>
    public partial class URLSpan : ClickableSpan
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        public virtual string URL { get; }

        public override void OnClick(View widget)
        {
            try
            {
                widget.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(URL)));
            }
            catch (ActivityNotFoundException)
            {
            }
        }
    }

    public partial class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(int color) => ForegroundColor = color;

        public int ForegroundColor { get; }

        public override void UpdateDrawState(TextPaint tp) => tp.Color = new Color(ForegroundColor);
    }

    public partial class RelativeSizeSpan : CharacterStyle
    {
        public RelativeSizeSpan(float proportion) => SizeChange = proportion;

        public float SizeChange { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.TextSize *= SizeChange;
    }

    public partial class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style) => Style = style;

        public TypefaceStyle Style { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.SetTypeface(Typeface.Create(ds.Typeface, Style));
    }

    public partial class TypefaceSpan : CharacterStyle
    {
        public TypefaceSpan(string family) => Family = family;

        public string Family { get; }

        public override void UpdateDrawState(TextPaint ds) => ds.SetTypeface(Typeface.Create(Family, TypefaceStyle.Normal));
    }

    public partial class UnderlineSpan : CharacterStyle
    {
        public override void UpdateDrawState(TextPaint ds) => ds.UnderlineText = true;
    }
}
