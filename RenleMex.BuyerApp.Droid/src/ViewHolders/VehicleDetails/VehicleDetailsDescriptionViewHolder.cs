/*
 * Renders the description row of a vehicle details list: description and sale type texts plus a
 * track/untrack button. Bind casts the cell view model to the description type and detaches
 * whatever the previous view model left attached. It then binds the two texts, runs
 * UpdateTrackUntrackButton on tracking-state changes, hooks the button's click to
 * TrackUntrackCommand and listens to that command's CanExecuteChanged to dim the button. Unbind,
 * also called from SafeDispose, reverses all three kinds of attachment.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using EventHandler = System.EventHandler;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class VehicleDetailsDescriptionViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private TextView _vehicleDescriptionTextView;
        private TextView _saleTypeNameTextView;
        private TrackUntrackButton _trackUntrackButton;
        private VehicleDetailsDescriptionCellViewModel _viewModel;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VehicleDetailsDescriptionViewHolder(View view) : base(view)
        {
            _vehicleDescriptionTextView = view.FindViewById<TextView>(Resource.Id.vehicleDescription);
            _saleTypeNameTextView = view.FindViewById<TextView>(Resource.Id.saleTypeNameTextView);
            _trackUntrackButton = view.FindViewById<TrackUntrackButton>(Resource.Id.trackUntrackButton);

            // Done once at construction because it uses a fixed resource string that does not
            // depend on any view model.
            _trackUntrackButton.SetMininumLengthText(AppResources.VehicleDetailsUntrackButtonTitle);
        }

        public int TopSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.description_top_spacer); }
        }

        public int BottomSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.separator_height); }
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(IVehicleDetailsCellViewModel viewModel)
        {
            Unbind();

            // Throws InvalidCastException if a different cell view model type is passed.
            _viewModel = (VehicleDetailsDescriptionCellViewModel)viewModel;
            Bind();
        }

        private void Unbind()
        {
            // _viewModel is null before the first Bind. Unsubscribing from the old command before
            // reassigning stops its CanExecuteChanged from updating this recycled row.
            if (_viewModel != null)
            {
                _viewModel.TrackUntrackCommand.CanExecuteChanged -= UpdateTrackUntrackButtonAlpha;
            }

            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void Bind()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.Description, () => _vehicleDescriptionTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.SaleTypeName, () => _saleTypeNameTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.VehicleTrackingState).WhenSourceChanges(UpdateTrackUntrackButton));

            // Alpha is recalculated only when CanExecuteChanged is raised, not at bind time.
            _viewModel.TrackUntrackCommand.CanExecuteChanged += UpdateTrackUntrackButtonAlpha;
            // The returned info is stored so Unbind can detach the click-to-command link.
            _eventToCommandInfo.Add(_trackUntrackButton.SetDetachableClickCommand(_viewModel.TrackUntrackCommand));
        }

        private void UpdateTrackUntrackButton()
        {
            _trackUntrackButton.SetImageResource(_viewModel.VehicleTrackingState.GetDetailsImageResourceId());
            _trackUntrackButton.Title = _viewModel.TrackUntrackButtonTitle;
            _trackUntrackButton.ContentDescription = _viewModel.VehicleTrackingState.GetDetailsContentDescription();
        }

        private void UpdateTrackUntrackButtonAlpha(object sender, EventArgs e)
        {
            // Full opacity when the command can run, 0.6 when it can't; the command is queried
            // with a null parameter.
            _trackUntrackButton.Alpha = _viewModel.TrackUntrackCommand.CanExecute(null) ? 1f : 0.6f;
        }
    }
}
