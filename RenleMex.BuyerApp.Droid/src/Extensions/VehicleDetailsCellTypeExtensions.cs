/*
 * Creates the row views for the vehicle details list. Given a section type and the RecyclerView
 * parent, it inflates that section's layout using the parent's context and wraps the result in the
 * matching view holder. Nothing is cached: each call inflates a new view and creates a new holder.
 * Each case pairs one layout resource with one holder type, so both must be changed together when
 * a section is added or altered.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    /// <summary>
    /// Maps each vehicle detail section type to its layout and view holder.
    /// </summary>
    public static class VehicleDetailsCellTypeExtensions
    {
        /// <summary>
        /// Returns null for any cell type not listed, so a new enum value needs a case here before
        /// the adapter can show it.
        /// </summary>
        internal static RecyclerView.ViewHolder CreateCellViewHolder(this VehicleDetailsCellType self, ViewGroup parent)
        {		
            // Only the cell type decides which layout and holder are built. The parent only
            // supplies the context for the inflater and the container whose layout params the
            // inflated root takes on.
            switch (self)
            {
                case VehicleDetailsCellType.Images:
                    // Inflated with attachToRoot false because the RecyclerView attaches the view
                    // itself; parent is still passed so the layout params of the cell root apply.
                    var imagesView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_images_cell, parent, false);
                    // The holder gets the inflated root view, so its constructor must match the
                    // view hierarchy of the layout this case pairs it with.
                    return new VehicleDetailsImagesViewHolder(imagesView);
                case VehicleDetailsCellType.Description:
                    var descriptionView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_description_cell, parent, false);
                    return new VehicleDetailsDescriptionViewHolder(descriptionView);
                case VehicleDetailsCellType.Reports:
                    var retportsView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_reports_cell, parent, false);
                    // Only the reports cell gets its background set in code, to the light content
                    // colour.
                    retportsView.SetBackgroundColor(parent.Context.GetColorCompat(Resource.Color.obrovio_light_content_background));
                    return new VehicleDetailsReportsViewHolder(retportsView);
                case VehicleDetailsCellType.MileageAndPricing:
                    var mileageAndPricingView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_mileage_and_pricing_cell, parent, false);
                    return new VehicleDetailsMileageAndPricingViewHolder(mileageAndPricingView);
                // Details is the one case whose layout and holder are not named after the section.
                // It uses the generic two-column layout and holder instead.
                case VehicleDetailsCellType.Details:
                    var twoColumnView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_two_column_cell, parent, false);
                    return new VehicleDetailsTwoColumnViewHolder(twoColumnView);
                case VehicleDetailsCellType.Equipment:
                    var equipmentView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_equipment_cell, parent, false);
                    return new VehicleDetailsEquipmentViewHolder(equipmentView);
                case VehicleDetailsCellType.Note:
                    var noteView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_note_cell, parent, false);
                    return new VehicleDetailsNoteViewHolder(noteView);
                // Buying options, proxy bidding and sale information each have their own layout
                // and holder, so changing one of these cells does not affect the others.
                case VehicleDetailsCellType.BuyingOptions:
                    var buyingOptionsView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_buying_options_cell, parent, false);
                    return new VehicleDetailsBuyingOptionsViewHolder(buyingOptionsView);
                case VehicleDetailsCellType.ProxyBidding:
                    var proxyBiddingView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_proxy_bidding_cell, parent, false);
                    return new VehicleDetailsProxyBiddingViewHolder(proxyBiddingView);
                case VehicleDetailsCellType.SaleInformation:
                    var saleInformationView = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vehicle_details_sale_information_cell, parent, false);
                    return new VehicleDetailsSaleInformationViewHolder(saleInformationView);
                // The caller gets null here, not an exception, so it has to handle a missing
                // holder itself.
                default:
                    return null;
            }
        }
    }
}
