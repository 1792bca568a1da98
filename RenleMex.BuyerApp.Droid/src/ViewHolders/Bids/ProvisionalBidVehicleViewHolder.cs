/*
 * Fills one provisional-bid card in a recycler list from its view model: vehicle image and text,
 * note row, condition and mechanical report rows, an unsuccessful-bid message, sale date and bid
 * value. Bind(viewModel) detaches the click commands of the previous item, stores the new model,
 * then sets every view and wires four click commands, keeping each binding so the next Unbind can
 * remove it. The bid status decides whether the reports or the unsuccessful message show, and the
 * card colour. SafeDispose cancels any pending image load, drops the bitmap and detaches the
 * commands when the row is released.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using Square.Picasso;
using Grade = RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Grade;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Bids
{
    public class ProvisionalBidVehicleViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        /// <summary>
        /// The item currently shown; it is replaced on every Bind and read by all the private setup
        /// methods.
        /// </summary>
        private ProvisionalBidVehicleViewModel _viewModel;
        private CardView _provisionalBidCard;
        private ImageView _provisionalBidVehicleImageView;
        private TextView _provisionalBidVehicleDescription;
        private TextView _provisionalBidVehicleRegNumber;
        private TextView _provisionalBidVehicleMileage;
        private TextView _provisionalBidWarrantyStatus;
        private ViewGroup _noteLayout;
        private TextView _noteTextView;
        private TextView _noteActionButton;
        private View _overlayView;
        private ViewGroup _conditionReportSection;
        private TextView _conditionReportTitle;
        private ImageView _gradeIcon;
        private ImageView _conditionReportArrow;
        private ViewGroup _mechanicalReportSection;
        private ViewGroup _mechanicalReportBreakdown;
        private TextView _mechanicalReportTitle;
        private ImageView _mechanicalReportGenericIcon;
        private ImageView _mechanicalReportArrow;
        private AssuredReportSummaryView _engineView;
        private AssuredReportSummaryView _transmissionView;
        private AssuredReportSummaryView _othersView;
        private AssuredReportSummaryView _tyresView;
        private AssuredReportSummaryView _fluidsView;
        private AssuredReportSummaryView _lightsView;
        private ViewGroup _reportsSection;
        private ViewGroup _unsuccessfulBidLayout;
        private TextView _unsuccessfulBidTextView;
        private ImageView _unsuccessfulBidImageView;
        private TextView _provisionalBidPriceLabel;
        private TextView _provisionalBidPriceValue;
        private TextView _provisionalBidSaleDate;

        /// <summary>
        /// Click bindings made by the latest Bind, handed to DetachAll by Unbind before the next
        /// item is bound and by SafeDispose.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        
        /// <summary>
        /// Looks up each child view once per holder, and every later Bind only changes values on
        /// these references, so a layout lacking one of these ids leaves a null field that fails
        /// when first used.
        /// </summary>
        public ProvisionalBidVehicleViewHolder(View view) : base(view)
        {
            _provisionalBidCard = view.FindViewById<CardView>(Resource.Id.provisional_bid_card_layout);
            _provisionalBidVehicleImageView = view.FindViewById<ImageView>(Resource.Id.provisional_bid_vehicle_image);
            _provisionalBidVehicleDescription = view.FindViewById<TextView>(Resource.Id.provisional_bid_vehicle_description);
            _provisionalBidVehicleRegNumber = view.FindViewById<TextView>(Resource.Id.provisional_bid_vehicle_regnumber);
            _provisionalBidVehicleMileage = view.FindViewById<TextView>(Resource.Id.provisional_bid_vehicle_mileage);
            _provisionalBidWarrantyStatus = view.FindViewById<TextView>(Resource.Id.provisional_bid_warranty_status);
            _noteLayout = view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_note_layout);
            _noteTextView = view.FindViewById<TextView>(Resource.Id.provisional_bid_note_text_view);
            _noteActionButton = view.FindViewById<TextView>(Resource.Id.provisional_bid_note_action_button);
            _overlayView = view.FindViewById<View>(Resource.Id.provisional_bid_note_overlay_view);
            _conditionReportSection = view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_condition_report_section);
            _conditionReportTitle =
                view.FindViewById<TextView>(Resource.Id.provisional_bid_condition_report_title);
            _conditionReportArrow =
                view.FindViewById<ImageView>(Resource.Id.provisional_bid_condition_report_arrow);
            _gradeIcon = view.FindViewById<ImageView>(Resource.Id.provisional_bid_grade_icon);
            _mechanicalReportSection =
                view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_mechanical_report_section);
            _mechanicalReportBreakdown = view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_mechanical_report_breakdown_section);
            _mechanicalReportTitle = view.FindViewById<TextView>(Resource.Id.provisional_bid_mechanical_report_title);
            _mechanicalReportGenericIcon = view.FindViewById<ImageView>(Resource.Id.provisional_bid_icon_report_available);
            _mechanicalReportArrow = view.FindViewById<ImageView>(Resource.Id.provisional_bid_mechanical_report_arrow);
            _engineView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.engineView);
            _transmissionView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.transmissionView);
            _lightsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.lightsView);
            _tyresView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.tyresView);
            _othersView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.othersView);
            _fluidsView = view.FindViewById<AssuredReportSummaryView>(Resource.Id.fluidsView);
            _unsuccessfulBidLayout = view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_unsuccessful_section);
            _unsuccessfulBidTextView = view.FindViewById<TextView>(Resource.Id.provisional_bid_unsuccessful_text_view);
            _unsuccessfulBidImageView = view.FindViewById<ImageView>(Resource.Id.provisional_bid_unsuccessful_tap_image);
            _reportsSection = view.FindViewById<ViewGroup>(Resource.Id.provisional_bid_reports_container);
            _provisionalBidSaleDate = view.FindViewById<TextView>(Resource.Id.provisional_bid_sale_date);
            _provisionalBidPriceLabel = view.FindViewById<TextView>(Resource.Id.provisional_bid_price_label);
            _provisionalBidPriceValue = view.FindViewById<TextView>(Resource.Id.provisional_bid_price_value);
        }
        
        /// <summary>
        /// No extra space above the card; the space below comes from the Separator_after_item
        /// dimension, converted to whole pixels by the item view's resources.
        /// </summary>
        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.Separator_after_item);

        /// <summary>
        /// The Picasso request is cancelled before the bitmap is cleared, so a download finishing
        /// later cannot put an image back into a released view.
        /// </summary>
        public void SafeDispose()
        {
            Picasso.Get().CancelRequest(_provisionalBidVehicleImageView);
            _provisionalBidVehicleImageView.SetImageBitmap(null);

            Unbind();
        }

        /// <summary>
        /// Unbind runs while the old model is still stored, so the previous item's click commands
        /// are detached before new ones are attached to the same views of this recycled row.
        /// </summary>
        public void Bind(ProvisionalBidVehicleViewModel viewModel)
        {
            Unbind();
        
            _viewModel = viewModel;

            Bind();
        }

        /// <summary>
        /// Only the click commands are undone; view text, visibility and colours stay until the
        /// next Bind overwrites them.
        /// </summary>
        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }
        
        private void Bind()
        {
            // Started first: when the link is valid the image arrives asynchronously, while the
            // texts below are set at once.
            LoadImage();

            _provisionalBidVehicleDescription.Text = _viewModel.VehicleDescription;
            _provisionalBidVehicleRegNumber.Text = _viewModel.RegistrationNumber;
            _provisionalBidVehicleMileage.Text = _viewModel.Mileage;
            _provisionalBidWarrantyStatus.Text = _viewModel.MileageWarrantyStatus;
            // Warranty status and mileage are each shown or made Gone, taking no space, by their
            // own flag, and their text is set either way.
            _provisionalBidWarrantyStatus.Visibility = _viewModel.ShouldDisplayWarrantyStatus ? ViewStates.Visible : ViewStates.Gone;
            _provisionalBidVehicleMileage.Visibility = _viewModel.ShouldDisplayMileage ? ViewStates.Visible : ViewStates.Gone;
            _unsuccessfulBidTextView.Text = _viewModel.UnsuccessfulProvisionalBidMessage;
            _noteTextView.Text = _viewModel.VehicleNoteTitle;
            _noteActionButton.Text = _viewModel.VehicleNoteActionTitle;
            _overlayView.Visibility = _viewModel.ShouldDisplayNotesOverlay ? ViewStates.Visible : ViewStates.Gone;
            // The flag is inverted here: the action button is hidden once the user has a note, and
            // shown while there is none.
            _noteActionButton.Visibility = _viewModel.UserHasNote ? ViewStates.Gone : ViewStates.Visible;
            _conditionReportTitle.Text = _viewModel.ConditionReportTitle;
            // The grade's vector drawable is set as the icon's background, not its image source.
            _gradeIcon.SetBackgroundResource(_viewModel.Grade.GetDrawableVectorId());
            _conditionReportArrow.Visibility = _viewModel.HasConditionReport ? ViewStates.Visible : ViewStates.Gone;
            _mechanicalReportTitle.Text = _viewModel.MechanicalReportTitle;
            _mechanicalReportArrow.Visibility = _viewModel.HasMechanicalReport ? ViewStates.Visible : ViewStates.Gone;
            // The breakdown and the generic icon use the same flag with opposite results, so
            // exactly one of them is visible.
            _mechanicalReportBreakdown.Visibility = _viewModel.ShouldDisplayMechanicalReportBreakdown ? ViewStates.Visible : ViewStates.Gone;
            _mechanicalReportGenericIcon.Visibility = _viewModel.ShouldDisplayMechanicalReportBreakdown ? ViewStates.Gone : ViewStates.Visible;
            // The generic icon is set here in every case, so it is already right when the status
            // is neither Active nor Unsuccessful and SetupReportVisibility changes nothing.
            var mechanicalReportIconId = _viewModel.HasMechanicalReport ? Resource.Drawable.ic_report_available : Resource.Drawable.ic_report_unavailable;
            _mechanicalReportGenericIcon.SetImageResource(mechanicalReportIconId);
            
            // Must follow the generic icon setup: for an Active bid without a breakdown
            // ConfigureReportBreakdown sets the same icon again, and other statuses rely on the
            // value set above.
            SetupReportVisibility();
            
            _provisionalBidSaleDate.Text = _viewModel.SaleDate;
            _provisionalBidPriceLabel.Text = _viewModel.ProvisionalBidLabel;
            _provisionalBidPriceValue.Text = _viewModel.BidValue;

            // Each binding is stored so Unbind can detach it; all four views are wired again on
            // every Bind, to the command objects of the current model.
            _eventToCommandInfo.Add(_unsuccessfulBidImageView.SetDetachableClickCommand(_viewModel.OpenInfoModalCommand));
            _eventToCommandInfo.Add(_noteLayout.SetDetachableClickCommand(_viewModel.VehicleNoteTappedCommand));
            _eventToCommandInfo.Add(_conditionReportSection.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
            _eventToCommandInfo.Add(_mechanicalReportSection.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
        }
        
        /// <summary>
        /// Only Active and Unsuccessful change the layout. Any other status keeps the section
        /// visibility and card colour from the row's previous item.
        /// </summary>
        private void SetupReportVisibility()
        {
            // Active shows the reports on a white card; Unsuccessful hides them and shows the
            // unsuccessful message on a red card.
            if (_viewModel.ProvisionalBidStatus.Equals(BidStatus.Active))
            {
                _reportsSection.Visibility = ViewStates.Visible;
                _unsuccessfulBidLayout.Visibility = ViewStates.Gone;
                // White is set explicitly because a recycled card may still carry the red of an
                // earlier Unsuccessful item.
                _provisionalBidCard.SetBackgroundColor(ItemView.Context.GetColorCompat(Resource.Color.colorWhite));
                // Breakdown rows are bound only for Active bids; for Unsuccessful bids the whole
                // reports section is hidden and those rows keep their old values.
                ConfigureReportBreakdown();
            }
            else if (_viewModel.ProvisionalBidStatus.Equals(BidStatus.Unsuccessful))
            {
                _reportsSection.Visibility = ViewStates.Gone;
                _unsuccessfulBidLayout.Visibility = ViewStates.Visible;
                _provisionalBidCard.SetBackgroundColor(ItemView.Context.GetColorCompat(Resource.Color.banner_red));
            }
        }
        
        /// <summary>
        /// With the breakdown shown, ReportItems must hold at least six entries, read by fixed
        /// position: 0 engine, 1 transmission, 2 fluids, 3 lights, 4 others, 5 tyres. Fewer entries
        /// make the indexing throw. This index order differs from the order of the view fields.
        /// </summary>
        private void ConfigureReportBreakdown()
        {
            if (_viewModel.ShouldDisplayMechanicalReportBreakdown)
            {
                _engineView.Bind(_viewModel.ReportItems[0]);
                _transmissionView.Bind(_viewModel.ReportItems[1]);
                _fluidsView.Bind(_viewModel.ReportItems[2]);
                _lightsView.Bind(_viewModel.ReportItems[3]);
                _othersView.Bind(_viewModel.ReportItems[4]);
                _tyresView.Bind(_viewModel.ReportItems[5]);
            }
            else
            {
                // This is the same choice Bind already made for the generic icon, so for Active
                // bids it sets an unchanged value.
                var mechanicalReportIconId = _viewModel.HasMechanicalReport ? Resource.Drawable.ic_report_available : Resource.Drawable.ic_report_unavailable;
                _mechanicalReportGenericIcon.SetImageResource(mechanicalReportIconId);
            }
        }

        /// <summary>
        /// Sets the vehicle image from MasterImageLink when it is a valid URI, and the no_image
        /// drawable otherwise, so a recycled row never keeps another vehicle's picture.
        /// </summary>
        private void LoadImage()
        {
            // Drawing is clipped to the view's outline, so the image takes the view's shape.
            _provisionalBidVehicleImageView.ClipToOutline = true;

            if (_viewModel.MasterImageLink.IsValidUri())
            {
                // Fit resizes to the view's measured size and CenterInside scales the whole image
                // inside it without cropping; no_image shows until the download finishes.
                Picasso.Get().Load(_viewModel.MasterImageLink)
                    .Fit()
                    .CenterInside()
                    .Placeholder(Resource.Drawable.no_image)
                    .Into(_provisionalBidVehicleImageView);
            }
            else
            {
                // An earlier request for this recycled view is cancelled first, so it cannot
                // replace the placeholder when it completes.
                Picasso.Get().CancelRequest(_provisionalBidVehicleImageView);
                _provisionalBidVehicleImageView.SetImageResource(Resource.Drawable.no_image);
            }
        }
    }
}
