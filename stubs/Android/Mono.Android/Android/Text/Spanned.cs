// Stand-in for Android.Text's spanned texts (ISpanned, ISpannable, SpannableString), Html and TextUtils (see stubs/Android/README.md).
using System.Collections;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
    public partial interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Class type);

        int GetSpanStart(Java.Lang.Object tag);

        int GetSpanEnd(Java.Lang.Object tag);

        SpanTypes GetSpanFlags(Java.Lang.Object tag);
    }

    public partial interface ISpannable : ISpanned
    {
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    /// <summary>A text with the spans set on ranges of it, kept in order.</summary>
    public partial class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string _text;
        readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> _spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableString(string source) : this(new Java.Lang.String(source))
        {
        }

        /// <summary>Copies the text and the spans of a spanned source.</summary>
        public SpannableString(ICharSequence source)
        {
            _text = source?.ToString() ?? string.Empty;
            if (source is ISpanned spanned)
                foreach (var span in spanned.GetSpans(0, _text.Length, null))
                    _spans.Add((span, spanned.GetSpanStart(span), spanned.GetSpanEnd(span), spanned.GetSpanFlags(span)));
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Bad ranges throw .NET's IndexOutOfRangeException here, where Android throws
            // java.lang.IndexOutOfBoundsException, seen in .NET as
            // Java.Lang.IndexOutOfBoundsException.
            if (start < 0 || end > _text.Length || start > end)
                throw new IndexOutOfRangeException($"setSpan ({start} ... {end}) ends beyond length {_text.Length}");
            RemoveSpan(what);
            _spans.Add((what, start, end, flags));
        }

        public void RemoveSpan(Java.Lang.Object what) => _spans.RemoveAll(s => ReferenceEquals(s.What, what));

        public Java.Lang.Object[] GetSpans(int start, int end, Class type) => _spans
            .Where(s => s.Start <= end && s.End >= start && (type == null || type.Type.IsInstanceOfType(s.What)))
            .Select(s => s.What).ToArray();

        public int GetSpanStart(Java.Lang.Object tag) => _spans.FindIndex(s => ReferenceEquals(s.What, tag)) is var i && i >= 0 ? _spans[i].Start : -1;

        public int GetSpanEnd(Java.Lang.Object tag) => _spans.FindIndex(s => ReferenceEquals(s.What, tag)) is var i && i >= 0 ? _spans[i].End : -1;

        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => _spans.FindIndex(s => ReferenceEquals(s.What, tag)) is var i && i >= 0 ? _spans[i].Flags : 0;

        public int Length() => _text.Length;

        /// <summary>
        /// Gives a plain string with no spans in this stub; Android's SpannableString.subSequence
        /// returns a SpannableString that keeps the spans over the range.
        /// </summary>
        public ICharSequence SubSequence(int start, int end) => new Java.Lang.String(_text.Substring(start, end - start));

        public override string ToString() => _text;

        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
    }

    public static partial class Html
    {
        /// <summary>The text the HTML shows (line breaks for br and block ends, entities decoded), with a URLSpan over each link.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = new StringBuilder();
            var links = new List<(string Url, int Start, int End)>();
            var openLinks = new Stack<(string Url, int Start)>();
            foreach (Match part in Regex.Matches(source ?? string.Empty, @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
            {
                if (!part.Groups[2].Success)
                {
                    text.Append(WebUtility.HtmlDecode(Regex.Replace(part.Value, @"\s+", " ")));
                    continue;
                }
                var closing = part.Groups[1].Value == "/";
                // Only a becomes a span in this stub: b, i, u, font and similar tags, which
                // Android's Html turns into style spans, leave just their text.
                switch (part.Groups[2].Value.ToLowerInvariant())
                {
                    case "br":
                        text.Append('\n');
                        break;
                    case "p" or "div" or "h1" or "h2" or "h3" or "h4" or "h5" or "h6" or "ul" or "ol":
                        if (text.Length > 0 && (closing || text[^1] != '\n'))
                            text.Append("\n\n");
                        break;
                    case "li":
                        if (!closing && text.Length > 0 && text[^1] != '\n')
                            text.Append('\n');
                        break;
                    case "a" when !closing:
                        var href = Regex.Match(part.Groups[3].Value, @"href\s*=\s*[""']([^""']*)[""']");
                        openLinks.Push((WebUtility.HtmlDecode(href.Groups[1].Value), text.Length));
                        break;
                    case "a" when openLinks.Count > 0:
                        var (url, start) = openLinks.Pop();
                        links.Add((url, start, text.Length));
                        break;
                }
            }
            var result = new SpannableString(text.ToString().TrimEnd('\n'));
            foreach (var (url, start, end) in links)
                result.SetSpan(new Style.URLSpan(url), start, Math.Min(end, result.Length()), SpanTypes.ExclusiveExclusive);
            return result;
        }
    }

    public static partial class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
    }
}
