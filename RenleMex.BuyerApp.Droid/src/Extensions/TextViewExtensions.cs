/*
 * Extension methods that style part of a TextView's current text with Android spans, set compound
 * drawables from resource ids, and supply a click span drawn without an underline. Every span
 * method follows the same path: it returns early if the text lacks the target string, copies
 * TextFormatted into a new SpannableString, attaches spans over the range starting where
 * PositionOf reports the target, and assigns the result back to TextFormatted. SpannableString
 * keeps the spans already on its source, so calls can be chained on one view to layer styles. The
 * link methods also set LinkMovementMethod so that taps reach clickable spans.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using RenleMex.BuyerApp.Droid.Helpers;
using URLSpan = Android.Text.Style.URLSpan;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class TextViewExtensions
    {
        /// <summary>
        /// Makes the placeholder clickable with a URLSpanNoUnderline built from link, the view's
        /// context and onClickAction, which may stay null. The text is left unchanged when the
        /// placeholder is absent.
        /// </summary>
        public static void AddLink(this TextView textView, string placeholder, string link,
            Action onClickAction = null)
        {
            if (!textView.Text.Contains(placeholder))
                return;

            // The range is found in the plain Text string while the spans go on TextFormatted, so
            // both must hold the same characters for the offsets to line up.
            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            // Example: for the text "Read the terms here" and the placeholder "terms", if
            // PositionOf returns 9 the span covers 9 up to 14. ExclusiveExclusive keeps characters
            // inserted later at either edge out of the span.
            ss.SetSpan(new URLSpanNoUnderline(link, textView.Context, onClickAction),
                text.PositionOf(placeholder), text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
            // Without LinkMovementMethod the TextView does not send touches to clickable spans, so
            // the link would show but not respond.
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        /// <summary>
        /// The number must appear in the text exactly as passed, spacing included, or nothing
        /// happens. The span is a PhoneSpan built from the view's context and the number.
        /// </summary>
        public static void AddPhoneNumber(this TextView textView, string number)
        {
            if (!textView.Text.Contains(number))
                return;

            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new PhoneSpan(textView.Context, number),
                text.PositionOf(number), text.PositionOf(number) + number.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }
        
        /// <summary>
        /// Runs action when the placeholder is tapped, through CustomClickableSpan. Unlike AddLink,
        /// it leaves MovementMethod as it is.
        /// </summary>
        public static void AddActionableText(this TextView textView, Action action, string placeholder)
        {
            if (!textView.Text.Contains(placeholder))
                return;
            
            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new CustomClickableSpan(action), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        /// <summary>
        /// Stacks three spans on the same placeholder range: a plain URLSpan for the tap, bold
        /// style, and a foreground color resolved from colorRes, which defaults to text_link.
        /// </summary>
        public static void AddBoldUnderlineLink(this TextView textView, string placeholder, string link, int colorRes = Resource.Color.text_link)
        {
            if (!textView.Text.Contains(placeholder))
                return;

            var text = textView.Text;
            var color = textView.Context.GetColorCompat(colorRes);

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new Android.Text.Style.URLSpan(link), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            ss.SetSpan(new ForegroundColorSpan(color), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length, SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        /// <summary>
        /// Same spans as AddBoldUnderlineLink without the bold. colorRes has no default here, so
        /// callers must pass one.
        /// </summary>
        public static void AddUnderlineLink(this TextView textView, string placeholder, string link, int colorRes)
        {
            if (!textView.Text.Contains(placeholder))
                return;

            var text = textView.Text;
            var color = textView.Context.GetColorCompat(colorRes);

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new URLSpan(link), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            ss.SetSpan(new ForegroundColorSpan(color), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length, SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        /// <summary>
        /// Applies a TypefaceSpan for the given font family name to the placeholder. No movement
        /// method is set, since this span is not clickable.
        /// </summary>
        public static void TypefaceSubstring(this TextView textView, string fontFamily, string placeholder)
        {
            if (!textView.Text.Contains(placeholder))
                return;

            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new TypefaceSpan(fontFamily), text.PositionOf(placeholder),
                text.PositionOf(placeholder) + placeholder.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        public static void BoldSubstring(this TextView textView, string substring)
        {
            // An empty substring would pass Contains, because every string contains "", so it is
            // rejected here along with null before any span is built.
            if (string.IsNullOrEmpty(substring) || !textView.Text.Contains(substring))
                return;

            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), text.PositionOf(substring),
                text.PositionOf(substring) + substring.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        public static void UnderlineSubstring(this TextView textView, string substring)
        {
            if (string.IsNullOrEmpty(substring) || !textView.Text.Contains(substring))
                return;

            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new UnderlineSpan(), text.PositionOf(substring),
                text.PositionOf(substring) + substring.Length,
                SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        /// <summary>
        /// colorRes is a color resource id, resolved through GetColorCompat with the view's context
        /// before the span is created.
        /// </summary>
        public static void ColorSubstring(this TextView textView, string substring, int colorRes)
        {
            if (!textView.Text.Contains(substring))
                return;

            var text = textView.Text;
            var color = textView.Context.GetColorCompat(colorRes);

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new ForegroundColorSpan(color), text.PositionOf(substring),
                text.PositionOf(substring) + substring.Length, SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        /// <summary>
        /// ratio scales the substring relative to the view's text size: 1.5 draws it at 150
        /// percent, 0.5 at half size.
        /// </summary>
        public static void ResizeSubstring(this TextView textView, string substring, float ratio)
        {
            if (!textView.Text.Contains(substring))
                return;

            var text = textView.Text;

            var ss = new SpannableString(textView.TextFormatted);
            ss.SetSpan(new RelativeSizeSpan(ratio), text.PositionOf(substring),
                text.PositionOf(substring) + substring.Length, SpanTypes.ExclusiveExclusive);
            textView.TextFormatted = ss;
        }

        /// <summary>
        /// -1 means "no drawable" for that side. The sides follow the relative order start, top,
        /// end, bottom, so each id is passed to the side it names.
        /// </summary>
        public static void SetCompoundDrawablesById(this TextView textView, int startId = -1, int topId = -1,
            int bottomId = -1, int endId = -1)
        {
            // Parameters are declared start, top, bottom, end, so a third positional argument is
            // the bottom id. Named arguments avoid mixing up the sides.
            var start = DrawableForId(startId, textView.Context);
            var top = DrawableForId(topId, textView.Context);
            var bottom = DrawableForId(bottomId, textView.Context);
            var end = DrawableForId(endId, textView.Context);

            // The relative variant swaps start and end in right-to-left layouts, and
            // IntrinsicBounds sizes each drawable to its own width and height.
            textView.SetCompoundDrawablesRelativeWithIntrinsicBounds(start, top, end, bottom);
        }

        static Drawable DrawableForId(int id, Context context)
        {
            // -1 marks an empty side. Any other value is loaded through AppCompatResources, which
            // also inflates vector drawables on older API levels.
            if (id == -1)
                return null;
            return AppCompatResources.GetDrawable(context, id);
        }
    }

    /// <summary>
    /// Click span that calls a supplied action, keeping the link color from the base class but
    /// drawing no underline.
    /// </summary>
    public class CustomClickableSpan : ClickableSpan
    {
        readonly Action _action;

        public CustomClickableSpan(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// The action must not be null, because it is invoked directly on every tap.
        /// </summary>
        public override void OnClick(View widget)
        {
            _action.Invoke();
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base call sets the link color and turns the underline on. Clearing UnderlineText
            // afterwards keeps the color and drops the line, so the order of these two steps
            // matters.
            base.UpdateDrawState(ds);
            ds.UnderlineText = false;
        }
    }
}
