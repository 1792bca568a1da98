/*
 * Draws the timeline column of a vehicle list row: two sale information labels and a status image,
 * all driven by the lot status. Bind fills the labels and collapses any that have no text.
 * ApplyColor then takes the colour and the drawable from the row's TimelineLotStatusViewModel.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists
{
    public class TimelineViewHolder : RecyclerView.ViewHolder
    {
        private VerticalDashesView _dashesView;
        private TextView _highlightedLabel;
        private TextView _regularLabel;
        private ImageView _imageView;
        /// <summary>
        /// Kept from the constructor because the lot status colour lookup needs a Context.
        /// </summary>
        private Context _context;

        public TimelineViewHolder(Android.Views.View view) : base(view)
        {
            _dashesView = (VerticalDashesView)view.FindViewById(Resource.Id.TimelineCell_DashesView);
            _highlightedLabel = (TextView)view.FindViewById(Resource.Id.TimelineCell_HighlightedLabel);
            _regularLabel = (TextView)view.FindViewById(Resource.Id.TimelineCell_RegularLabel);
            _imageView = (ImageView)view.FindViewById(Resource.Id.TimelineCell_Image);
            _context = view.Context;
        }

        public void Bind(VehicleCellViewModel viewModel)
        {
            // Null or empty text gives Gone, so the label takes no space; for example, a row with
            // only highlighted information shows just that label.
            _highlightedLabel.Visibility = string.IsNullOrEmpty(viewModel.TimelineHighlightedSaleInformation) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _highlightedLabel.Text = viewModel.TimelineHighlightedSaleInformation;
            _regularLabel.Visibility = string.IsNullOrEmpty(viewModel.TimelineRegularSaleInformation) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _regularLabel.Text = viewModel.TimelineRegularSaleInformation;
            ApplyColor(viewModel.LotStatus);
        }

        /// <summary>
        /// Both labels get the same colour, so highlighted and regular text match the status; the
        /// image comes from a separate drawable lookup on the same status.
        /// </summary>
        private void ApplyColor(TimelineLotStatusViewModel lotStatus)
        {
            Color c = lotStatus.GetTimelineColor(_context);
            _imageView.SetImageResource(lotStatus.GetUpNextDrawableId());
            _highlightedLabel.SetTextColor(c);
            _regularLabel.SetTextColor(c);
        }
    }
}
