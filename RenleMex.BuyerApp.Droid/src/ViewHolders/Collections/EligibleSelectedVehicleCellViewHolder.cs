/*
 * Shows a vehicle chosen for collection, with a remove button wired to the view model's
 * RemoveCommand. Bind detaches the previous item's click-command link before storing the new view
 * model and attaching its command, so a recycled row's button is wired to the item currently
 * shown.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections
{
    public class EligibleSelectedVehicleCellViewHolder : RecyclerView.ViewHolder
    {
        private TextView _descriptionTextView;
        private ImageButton _removeVehicleButton;
        private EligibleForCollectionVehicleCellViewModel _viewModel;
        
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public EligibleSelectedVehicleCellViewHolder(View itemView) : base(itemView)
        {
            _descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.selectedVehicleDescriptionTextView);
            _removeVehicleButton = itemView.FindViewById<ImageButton>(Resource.Id.removeSelectedVehicleButton);
        }

        public void Bind(EligibleForCollectionVehicleCellViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }
        
        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }
        
        private void Bind()
        {
            _descriptionTextView.Text = _viewModel.SelectedVehicleDescription;
            // The returned link is kept so the next Bind can detach it through Unbind.
            _eventToCommandInfo.Add(_removeVehicleButton.SetDetachableClickCommand(_viewModel.RemoveCommand));
        }
    }
}
