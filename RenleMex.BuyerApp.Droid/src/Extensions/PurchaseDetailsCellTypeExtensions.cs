/*
 * Creates the view holder for each row type of the purchase details list by inflating that row's
 * layout against the parent without attaching it. Image, Pricing and Details reuse the
 * vehicle-details holders and layouts, so changing those layouts changes these rows too. Unlisted
 * types return null, so the calling adapter must only request listed types.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class PurchaseDetailsCellTypeExtensions
    {
        public static AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateCellViewHolder(this PurchaseDetailsCellType self,
            ViewGroup parent)
        {
            switch (self)
            {
                case PurchaseDetailsCellType.InvoiceStatus:
                    return new PurchaseDetailsInvoiceStatusViewHolder(
                        LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.cell_purchase_invoice_status, parent, false));
                case PurchaseDetailsCellType.Image:
                    return new VehicleDetailsImagesViewHolder(
                        LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.cell_vehicle_details_images, parent, false));
                case PurchaseDetailsCellType.Description:
                    return new PurchaseDetailsDescriptionViewHolder(
                        LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.cell_purchase_description, parent, false));
                // The Reports row uses a shared show/hide transition layout. The null-forgiving
                // operator only silences the nullable warning on Inflate's result.
                case PurchaseDetailsCellType.Reports:
                    var view = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.cell_purchase_transition_showing_hiding, parent, false)!;
                    // The white background is set on the inflated root before the holder gets the
                    // view. The row is white whatever background that shared layout declares,
                    // unless the holder changes it later.
                    view.SetBackgroundColor(parent.Context.GetColorCompat(Resource.Color.white));
                    return new PurchaseDetailsReportsViewHolder(view);
                case PurchaseDetailsCellType.Pricing:
                    return new VehicleDetailsMileageAndPricingViewHolder(
                        LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.cell_vehicle_details_mileage_and_pricing, parent, false));
                case PurchaseDetailsCellType.Details:
                    return new VehicleDetailsTwoColumnViewHolder(
                        LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.cell_vehicle_details_two_column, parent, false));
                // Any type not handled above returns null.
                default:
                    return null;
            }
        }
    }
}
