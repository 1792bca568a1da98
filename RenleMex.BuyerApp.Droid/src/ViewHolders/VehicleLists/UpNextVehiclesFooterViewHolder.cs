/*
 * Footer shown below an up-next vehicle list, with texts about available vehicles and waiting lots
 * and two tappable links. Bind ignores a repeated call with an equal view model. Otherwise it
 * detaches the previous bindings and command links, binds three texts, links two commands, and
 * reacts to FooterState by showing or hiding the lots-waiting section and the no-vehicles message.
 * LotsWaitingSectionPosition exposes the top of the lots-waiting section. Warnings for obsolete
 * members are suppressed for the rest of the file.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
#pragma warning disable CS0618

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists
{
    public class UpNextVehiclesFooterViewHolder : RecyclerView.ViewHolder , ISafeDisposable
    {
        private UpNextVehiclesViewModel _viewModel;
        
        private LinearLayout _lotsWaitingSection;
        private TextView _lotsWaitingTextView;
        private TextView _noAvailableVehiclesTextView;
        private TextView _allTrackedVehiclesLinkTextView;

        /// <summary>
        /// Property bindings and click-command links are different types, so they live in separate
        /// lists; Unbind detaches both.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        
        public UpNextVehiclesFooterViewHolder(View view) : base(view)
        {
            _lotsWaitingSection = view.FindViewById<LinearLayout>(Resource.Id.UpNextVehiclesFooterLotsWaitingLayout);
            _lotsWaitingTextView = view.FindViewById<TextView>(Resource.Id.UpNextVehiclesFooterLotsWaitingInfoTextView);
            _noAvailableVehiclesTextView = view.FindViewById<TextView>(Resource.Id.UpNextVehiclesFooterNoAvailableVehiclesTextView);
            _allTrackedVehiclesLinkTextView = view.FindViewById<TextView>(Resource.Id.UpNextVehiclesFooterAllTrackedVehiclesLink);
        }

        /// <summary>
        /// Top is in pixels relative to the section's parent and reflects the last layout pass, so
        /// it reads 0 before the view has been laid out.
        /// </summary>
        public int LotsWaitingSectionPosition => _lotsWaitingSection.Top;
        
        public void SafeDispose()
        {
            Unbind();
        }
        
        public void Bind(UpNextVehiclesViewModel viewModel)
        {
            // Static Equals also treats two nulls as equal, so binding null to a fresh holder
            // returns here. Rebinding the same instance likewise keeps the existing bindings
            // instead of rebuilding them.
            if (Equals(_viewModel, viewModel))
            {
                return;
            }
            
            // Old bindings are detached before _viewModel changes, and the new model is stored
            // before Bind builds expressions that read it.
            Unbind();
            _viewModel = viewModel;
            Bind();
        }
        
        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }
        
        private void Bind()
        {
            _bindings.Add(
               this.SetBinding(() => _viewModel.FooterState)
               .WhenSourceChanges(UpdateFooterState));
            
            _bindings.Add(this.SetBinding(
                    () => _viewModel.FooterLotsWaitingText,
                    () => _lotsWaitingTextView.Text));
            
            _bindings.Add(this.SetBinding(
                    () => _viewModel.FooterNoAvailableVehiclesText,
                    () => _noAvailableVehiclesTextView.Text));

            _bindings.Add(this.SetBinding(
                    () => _viewModel.FooterTrackedVehiclesButtonText,
                    () => _allTrackedVehiclesLinkTextView.Text));
            
            // Both links are recorded so the next Unbind can detach them before another view model
            // is bound.
            _eventToCommandInfo.Add(_lotsWaitingSection.SetDetachableClickCommand(_viewModel.LotsWaitingCommand));
            _eventToCommandInfo.Add(_allTrackedVehiclesLinkTextView.SetDetachableClickCommand(_viewModel.TrackedVehiclesCommand));
        }

        private void UpdateFooterState()
        {
            // The four cases cover every pairing of available vehicles and waiting lots; the
            // tracked-vehicles link is never hidden here. Any other value leaves both views as
            // they were.
            switch (_viewModel.FooterState)
            {
                case FooterState.NoAvailableVehiclesAndNoLotsWaiting:
                    _lotsWaitingSection.Visibility = ViewStates.Gone;
                    _noAvailableVehiclesTextView.Visibility = ViewStates.Visible;
                    break;
                case FooterState.NoAvailableVehiclesAndLotsWaiting:
                    _lotsWaitingSection.Visibility = ViewStates.Visible;
                    _noAvailableVehiclesTextView.Visibility = ViewStates.Visible;
                    break;
                case FooterState.AvailableVehiclesAndNoLotsWaiting:
                    _lotsWaitingSection.Visibility = ViewStates.Gone;
                    _noAvailableVehiclesTextView.Visibility = ViewStates.Gone;
                    break;
                case FooterState.AvailableVehiclesAndLotsWaiting:
                    _lotsWaitingSection.Visibility = ViewStates.Visible;
                    _noAvailableVehiclesTextView.Visibility = ViewStates.Gone;
                    break;
            }
        }
    }
}
