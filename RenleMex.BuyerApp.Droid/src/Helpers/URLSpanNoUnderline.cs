/*
 * A link span that draws in the app's main colour without an underline and runs an extra callback
 * when it is tapped.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public class URLSpanNoUnderline : URLSpan
    {
        private readonly Context _context;
        private readonly Action _onClickAction;

        public URLSpanNoUnderline(string url, Context context, Action onClickAction) : base(url)
        {
            _context = context;
            _onClickAction = onClickAction;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            // The colour is looked up from the stored context's resources and theme on every draw,
            // after the base span has set its defaults.
            ds.LinkColor = ResourcesCompat.GetColor(_context.Resources, Resource.Color.main, _context.Theme);
            ds.UnderlineText = false;
        }

        public override void OnClick(View widget)
        {
            // The default URLSpan click handling runs first; the extra action runs afterwards and
            // is skipped when it is null.
            base.OnClick(widget);

            _onClickAction?.Invoke();
        }
    }
}
