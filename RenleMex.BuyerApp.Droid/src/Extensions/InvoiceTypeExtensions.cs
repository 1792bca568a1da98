/*
 * Gives the colours for an invoice type label on a purchase cell: a background drawable for each
 * type and a text colour that goes with it. Both methods resolve resources through the Context
 * they are given. GetBackground goes through the app's GetDrawableCompat extension, and
 * GetTextColor goes through ContextCompat.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Content.Res;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using AndroidX.Core.Content;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class InvoiceTypeExtensions
    {
        public static Drawable GetBackground(this PurchaseCellViewModel.InvoiceTypeViewModel self, Context context)
        {
            // Five invoice types have a background. Any other value returns null, so callers must
            // allow for a missing drawable.
            return self switch
            {
                PurchaseCellViewModel.InvoiceTypeViewModel.Local => context.GetDrawableCompat(Resource.Drawable.background_purchase_identity_local),
                PurchaseCellViewModel.InvoiceTypeViewModel.Vat => context.GetDrawableCompat(Resource.Drawable.background_purchase_identity_vat),
                PurchaseCellViewModel.InvoiceTypeViewModel.Export => context.GetDrawableCompat(Resource.Drawable.background_purchase_identity_export),
                PurchaseCellViewModel.InvoiceTypeViewModel.Scrap => context.GetDrawableCompat(Resource.Drawable.background_purchase_identity_scrap),
                PurchaseCellViewModel.InvoiceTypeViewModel.Margin => context.GetDrawableCompat(Resource.Drawable.background_purchase_identity_margin),
                _ => null
            };
        }

        public static ColorStateList GetTextColor(this PurchaseCellViewModel.InvoiceTypeViewModel self, Context context)
        {
            // Only Export gets the dark text colour. Every other value gets white, including
            // values with no background above.
            return self != PurchaseCellViewModel.InvoiceTypeViewModel.Export ?
                ContextCompat.GetColorStateList(context, Resource.Color.white) :
                ContextCompat.GetColorStateList(context, Resource.Color.text_dark);
        }
    }
}
