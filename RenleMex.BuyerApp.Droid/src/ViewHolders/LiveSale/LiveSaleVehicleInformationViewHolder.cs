/*
 * Shows a live-sale vehicle's description, mileage, CAP clean values, tracking state and
 * clerk-message badge, and opens messages through its view model's command. Bind does nothing for
 * the view model it already shows. Otherwise it detaches the previous bindings and click handler,
 * stores the new view model and runs the private Bind. The labels and tracking icon are copied
 * once, while the message count and badge visibility are MVVM Light bindings that follow later
 * property changes.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale
{
    public class LiveSaleVehicleInformationViewHolder : RecyclerView.ViewHolder, ILiveSaleCell, ISafeDisposable
    {
        private LiveSaleVehicleInformationViewModel _viewModel;
        private TextView _vehicleDescription;
        private TextView _vehicleMileageLabel;
        private TextView _vehicleMileageValueLabel;
        private TextView _vehicleCapCleanLabel;
        private TextView _vehicleCapCleanValueLabel;
        private ImageView _clerkMessagesButton;
        private TextView _clerkMessageCountTextView;
        private CheckableImageView _trackedUntrackedImageView;
        /// <summary>
        /// Holds the MVVM Light bindings created in Bind, so they stay referenced and Unbind can
        /// detach them.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public LiveSaleVehicleInformationViewHolder(View view) : base(view)
        {
            _vehicleDescription = view.FindViewById<TextView>(Resource.Id.liVehicleInfoAdapter_descriptionTextView);
            _vehicleMileageLabel = view.FindViewById<TextView>(Resource.Id.liveSaleRecyclerView_mileageLabel);
            _vehicleMileageValueLabel = view.FindViewById<TextView>(Resource.Id.liveSaleRecyclerView_mileageLabelValue);
            _vehicleCapCleanLabel = view.FindViewById<TextView>(Resource.Id.liveSaleRecyclerView_vehicleCapCleanLabel);
            _vehicleCapCleanValueLabel = view.FindViewById<TextView>(Resource.Id.liveSaleRecyclerView_vehicleCapCleanValueLabel);
            _clerkMessagesButton = view.FindViewById<ImageView>(Resource.Id.liVehicleInfoAdapter_messageButton);
            _clerkMessageCountTextView = view.FindViewById<TextView>(Resource.Id.liVehicleInfoAdapter_clerkMessageCountTextView);
            _trackedUntrackedImageView = view.FindViewById<CheckableImageView>(Resource.Id.liveSaleRecyclerView_trackedUntrackedImageView);
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(ILiveSaleCellViewModel viewModel)
        {
            // For the same instance the bindings are already live, so nothing is redone. As a
            // result, the copied labels are refreshed only when a different view model arrives.
            // The both-null case also returns here.
            if (object.Equals(_viewModel, viewModel))
            {
                return;
            }

            Unbind();
            // The cast throws if the view model is a different cell view model type.
            _viewModel = (LiveSaleVehicleInformationViewModel)viewModel;
            Bind();
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void Bind()
        {
            _vehicleDescription.Text = _viewModel.VehicleDescription;
            _vehicleMileageLabel.Text = _viewModel.MileageLabel;
            _vehicleMileageValueLabel.Text = _viewModel.MileageValueLabel;
            _vehicleCapCleanLabel.Text = _viewModel.CapCleanLabel;
            _vehicleCapCleanValueLabel.Text = _viewModel.CapCleanValueLabel;
            // The image is checked only for VehicleTrackingState.Tracked; every other state shows
            // it unchecked.
            _trackedUntrackedImageView.IsChecked = IsVehicleTracked(_viewModel.TrackingState);
            _trackedUntrackedImageView.ContentDescription = _viewModel.TrackingState.GetLiveSaleContentDescription();
            // A one-way binding: DisplayedMessageCount is copied into the badge text, and copied
            // again whenever the view model reports a change to it.
            _bindings.Add(this.SetBinding(() => _viewModel.DisplayedMessageCount, () => _clerkMessageCountTextView.Text));
            // This binding has no target. HandleBadgeVisibility runs when ShouldDisplayBadge
            // changes and reads the flag from _viewModel itself.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBadge).WhenSourceChanges(HandleBadgeVisibility));
            _eventToCommandInfo.Add(_clerkMessagesButton.SetDetachableClickCommand(_viewModel.MessagesCommand));
        }

        private bool IsVehicleTracked(VehicleTrackingState trackingState)
        {
            return trackingState == VehicleTrackingState.Tracked;
        }

        private void HandleBadgeVisibility()
        {
            _clerkMessageCountTextView.Visibility = _viewModel.ShouldDisplayBadge ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
