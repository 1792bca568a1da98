/*
 * Clickable text span that starts a phone call for a fixed number and draws in the theme's link
 * color without an underline.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using AndroidX.Core.Content.Resources;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class PhoneSpan : ClickableSpan
{
    private readonly Context _context;
    private readonly string _phoneNumber;

    public PhoneSpan(Context context, string phoneNumber)
    {
        _context = context;
        _phoneNumber = phoneNumber;
    }

    public override void OnClick(View? widget)
    {
        // A click does nothing unless the span was created with an Activity context.
        if (_context is Android.App.Activity activity)
        {
            activity.CallPhone(_phoneNumber, 11);
        }
    }

    public override void UpdateDrawState(TextPaint? ds)
    {
        base.UpdateDrawState(ds);

        // Set after the base call, so these values override its default link styling.
        ds!.LinkColor = ResourcesCompat.GetColor(_context.Resources, Resource.Color.text_link, _context.Theme);
        ds.UnderlineText = false;
    }
}
