/*
 * Fills the home screen's tracked-vehicles footer row from a HomeScreenViewModel. The constructor
 * looks up the title and view-all views once. Each Bind first detaches the click handler left by
 * the previous Bind, then copies both titles and wires the view-all button to the view model's
 * last-tracked-tile command.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Droid.Extensions;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using TextView = Android.Widget.TextView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Home
{
    public class HomeTrackedFooterViewHolder : RecyclerView.ViewHolder
    {
        private TextView _trackedVehiclesFooterTitle;
        private TextView _trackedVehiclesViewAllButton;
        /// <summary>
        /// Holds the handle returned by each SetDetachableClickCommand call, so that Unbind can
        /// detach it when the holder is rebound for another row.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public HomeTrackedFooterViewHolder(View view) : base(view)
        {
            _trackedVehiclesFooterTitle = view.FindViewById<TextView>(Resource.Id.homeScreenRecyclerView_trackedFooterTitle);
            _trackedVehiclesViewAllButton = view.FindViewById<TextView>(Resource.Id.homeScreenRecyclerView_viewAllVehiclesButton);
        }

        public void Bind(HomeScreenViewModel viewModel)
        {
            // Detaching first means a recycled holder does not also run an earlier view model's
            // command when the button is tapped.
            Unbind();

            _trackedVehiclesFooterTitle.Text = viewModel.TrackedVehiclesFooterTitle;
            _trackedVehiclesViewAllButton.Text = viewModel.ViewAllButtonTitle;

            _eventToCommandInfo.Add(_trackedVehiclesViewAllButton.SetDetachableClickCommand(viewModel.LastTrackedTileTappedCommand));
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }
    }
}
