/*
 * Shows one vehicle-details list row as a title text and an icon. Both views are looked up once in
 * the constructor and reused, and each Bind fills them from a view model.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using VehicleDetailsRecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    public class DeclarationViewHolder : VehicleDetailsRecyclerView.ViewHolder
    {
        #region Fields

        TextView? _titleTextView;
        ImageView? _tileIconImageView;

        #endregion Fields

        public DeclarationViewHolder(Android.Views.View itemView) : base(itemView)
        {
            _titleTextView = itemView.FindViewById<TextView>(Resource.Id.reports_header_text_view);
            _tileIconImageView = itemView.FindViewById<ImageView>(Resource.Id.reports_header_section_header);
        }

        /// <summary>
        /// Both fields are used with the null-forgiving operator, so a row layout lacking either id
        /// throws here rather than in the constructor. The icon value becomes a drawable id through
        /// GetIconId.
        /// </summary>
        public void Bind(VehicleDetailsElementViewModel viewModel)
        {
            _titleTextView!.Text = viewModel.EntryTitle;
            _tileIconImageView!.SetImageResource(viewModel.Icon.GetIconId());
        }
    }
}
