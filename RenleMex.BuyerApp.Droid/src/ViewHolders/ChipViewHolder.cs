/*
 * Shows one removable filter chip in a recycler list: the constructor finds the label and remove
 * button once, and Bind fills the label from a ChipViewModel and wires the remove button to the
 * model's ChipRemoveButtonTapped command. Holders are recycled, so Bind first detaches whatever
 * command the previous chip attached before adding the new one.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class ChipViewHolder : RecyclerView.ViewHolder, IHorizontalDecoratedViewHolder
    {
        private TextView _chipLabel;
        private ImageView _chipRemoveButton;
        private ChipViewModel _viewModel;

        /// <summary>
        /// Holds the click-to-command links made in Bind so Unbind can detach them before the next
        /// chip is bound.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public ChipViewHolder(View view) : base(view)
        {
            _chipLabel = view.FindViewById<TextView>(Resource.Id.chip_label);
            _chipRemoveButton = view.FindViewById<ImageView>(Resource.Id.chip_remove_button);
        }

        /// <summary>
        /// Both separators read the same filter_chip_space dimension, so chips get equal spacing on
        /// each side.
        /// </summary>
        public int StartSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.filter_chip_space);
        public int EndSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.filter_chip_space);

        public void Bind(ChipViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;

            _chipLabel.Text = viewModel.ChipTitle;
            _eventToCommandInfo.Add(_chipRemoveButton.SetDetachableClickCommand(_viewModel.ChipRemoveButtonTapped));
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }
    }
}
