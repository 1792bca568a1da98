/*
 * Builds live-sale list cells and picks live-sale status colours. LiveSaleCellTypeExtensions turns
 * a cell type or message type into a view holder by inflating that type's layout against the
 * parent without attaching it. Cell holders are plain RecyclerView holders, while message holders
 * are the sticky-header SectioningAdapter's ItemViewHolder. LiveSaleMessagesExtensions resolves
 * reserve and hammer statuses into Android Color values from the app's colour resources. Unlisted
 * types give a null holder, but unlisted statuses still give a colour.
 */
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Views;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.ViewHolders.LiveSale.Messages;
using RenleMex.BuyerApp.Droid.ViewHolders.LiveSale;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using Android.Graphics;
using RenleMex.BuyerApp.Core.Data;
using AndroidX.Core.Content;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class LiveSaleCellTypeExtensions
    {
        /// <summary>
        /// Inflating with the parent and attachToRoot false gives the row layout params from the
        /// parent but leaves attaching to the RecyclerView. Any type not listed returns null, so
        /// the calling adapter must only ask for listed types.
        /// </summary>
        internal static AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder CreateCellViewHolder(this LiveSaleCellType self, ViewGroup parent)
        {
            // Images, VehicleDetails, Equipment and SaleInformation reuse the vehicle-details
            // holders and layouts. Changing those layouts also changes these live-sale rows.
            return self switch
            {
                LiveSaleCellType.Images => new VehicleDetailsImagesViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_vehicle_details_images, parent, false)),
                LiveSaleCellType.Note => new LiveSaleNotesCellViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_notes, parent, false)),
                LiveSaleCellType.VehicleActions => new LiveSaleVehicleActionsCellViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_vehicle_actions, parent, false)),
                LiveSaleCellType.VehicleInfo => new LiveSaleVehicleInformationViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_vehicle, parent, false)),
                LiveSaleCellType.VehicleDetails => new VehicleDetailsTwoColumnViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_vehicle_details_two_column, parent, false)),
                LiveSaleCellType.Equipment => new VehicleDetailsEquipmentViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_vehicle_details_equipment, parent, false)),
                LiveSaleCellType.SaleInformation => new VehicleDetailsSaleInformationViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_vehicle_details_sale_information, parent, false)),
                _ => null
            };
        }
        
        /// <summary>
        /// These holders derive from the sectioning adapter's ItemViewHolder, so they fit the
        /// grouped adapter's item delegate rather than a plain adapter. ClerkMessage uses the
        /// auctioneer layout.
        /// </summary>
        internal static ItemViewHolder CreateMessageViewHolder(this LiveSaleMessageType self, ViewGroup parent)
        {
            return self switch
            {
                LiveSaleMessageType.Loading => new LiveSaleLoadingMessageViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_message_loading, parent, false)),
                LiveSaleMessageType.ClerkMessage => new LiveSaleClerkMessageViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_messages_auctioneer, parent, false)),
                LiveSaleMessageType.Error => new LiveSaleErrorMessageViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_live_sale_messages_error, parent, false)),
                _ => null
            };
        }
    }

    public static class LiveSaleMessagesExtensions
    {
        /// <summary>
        /// ContextCompat.GetColor returns a packed ARGB int, which new Color wraps. An unlisted
        /// status returns Color.Black without reading any resource.
        /// </summary>
        public static Color GetColor(this ReserveStatusViewModel self, Context context)
        {
            return self switch
            {
                ReserveStatusViewModel.Reserve => new Color(ContextCompat.GetColor(context, Resource.Color.blue_light)), 
                ReserveStatusViewModel.ReserveMet => new Color(ContextCompat.GetColor(context, Resource.Color.blue_default)),
                ReserveStatusViewModel.ReserveNotMet => new Color(ContextCompat.GetColor(context, Resource.Color.yellow)), 
                ReserveStatusViewModel.RoadsideReserve => new Color(ContextCompat.GetColor(context, Resource.Color.purple)),
                _ => Color.Black
            };
        }

        /// <summary>
        /// Bid acknowledgement, rejection and bid from the highest bidder are purple. NotValid,
        /// MinimumBidNotMet and ReserveNotMet are yellow, the same yellow as
        /// ReserveStatusViewModel.ReserveNotMet above. Every other status, including unlisted ones,
        /// is blue_light.
        /// </summary>
        public static Color GetColor(this HammerStatus self, Context context)
        {
            return self switch 
            {
                HammerStatus.BidAcknowledged or 
                HammerStatus.BidRejected
                or HammerStatus.BidFromHighestBidder =>
                    new Color(ContextCompat.GetColor(context, Resource.Color.purple)),
                HammerStatus.NotValid
                or HammerStatus.MinimumBidNotMet
                or HammerStatus.ReserveNotMet =>
                    new Color(ContextCompat.GetColor(context, Resource.Color.yellow)),
                _ => new Color(ContextCompat.GetColor(context, Resource.Color.blue_light))
            };
        }
    }
}
