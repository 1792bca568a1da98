/*
 * Builds the two halves of the Up Next list footer, a vehicles footer and a timeline footer, each
 * from its own layout. Each time the vehicles footer is laid out, its height and lots waiting
 * position are copied onto the timeline footer, so the two stay the same size. Bind forwards one
 * UpNextVehiclesViewModel to both halves. The timeline footer shows its lots waiting section only
 * in the two footer states that include waiting lots.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists
{
    public class UpNextFooterViewHolder
    {
        public UpNextFooterViewHolder(Context context, ViewGroup parent)
        {
            // Passing the parent with attachToRoot false gives the new view the parent's layout
            // parameters without adding it to the parent.
            var vehiclesView = LayoutInflater.From(context).Inflate(Resource.Layout.FooterVehiclesLoadingCell, parent, false);
            VehiclesFooterViewHolder = new UpNextVehiclesFooterViewHolder(vehiclesView);

            var timelineView = LayoutInflater.From(context).Inflate(Resource.Layout.FooterTimelineCell, parent, false);
            TimelineFooterViewHolder = new UpNextTimelineFooterViewHolder(timelineView);

            // Only the vehicles footer is watched; the timeline footer follows its measurements,
            // never the reverse.
            vehiclesView.LayoutChange += VehiclesFooterViewLayoutChange;
        }

        public UpNextVehiclesFooterViewHolder VehiclesFooterViewHolder { get; }

        public UpNextTimelineFooterViewHolder TimelineFooterViewHolder { get; }

        public void Bind(UpNextVehiclesViewModel viewModel)
        {
            VehiclesFooterViewHolder.Bind(viewModel);
            TimelineFooterViewHolder.Bind(viewModel);
        }

        private void VehiclesFooterViewLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            TimelineFooterViewHolder.ApplyMeasurements(VehiclesFooterViewHolder);
        }
    }

    public class UpNextTimelineFooterViewHolder : RecyclerView.ViewHolder, ISafeDisposable
    {
        private UpNextVehiclesViewModel _viewModel;

        private RelativeLayout _lotsWaitingSection;
        private TextView _lotsWaitingTextView;

        private readonly List<Binding> _bindings = new List<Binding>();

        public UpNextTimelineFooterViewHolder(View view) : base(view)
        {
            _lotsWaitingTextView = view.FindViewById<TextView>(Resource.Id.FooterCell_LotsWaitingText);
            _lotsWaitingSection = view.FindViewById<RelativeLayout>(Resource.Id.FooterCell_LotsWaitingSection);
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(UpNextVehiclesViewModel viewModel)
        {
            // object.Equals also returns true when both are null; in either case the existing
            // bindings are kept instead of being detached and rebuilt.
            if (Equals(_viewModel, viewModel))
                return;

            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        public void ApplyMeasurements(UpNextVehiclesFooterViewHolder measurementViewHolder)
        {
            // The vehicles footer's lots waiting position becomes this section's top margin, and
            // its item height becomes this item's height, so both footers match.
            _lotsWaitingSection.SetMarginTop(measurementViewHolder.LotsWaitingSectionPosition);
            ItemView.SetHeight(measurementViewHolder.ItemView.Height);
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void Bind()
        {
            // FooterState drives the section's visibility through UpdateFooterState, while the
            // lots waiting text is bound one way onto the label.
            _bindings.Add(this.SetBinding(() => _viewModel.FooterState)
                .WhenSourceChanges(UpdateFooterState));
            _bindings.Add(this.SetBinding(() => _viewModel.FooterTimelineLotsWaitingText,
                () => _lotsWaitingTextView.Text));
        }

        private void UpdateFooterState()
        {
            // Example: AvailableVehiclesAndLotsWaiting shows the section, and any state other than
            // the two named here collapses it to Gone.
            if (_viewModel.FooterState == FooterState.NoAvailableVehiclesAndLotsWaiting || _viewModel.FooterState == FooterState.AvailableVehiclesAndLotsWaiting)
            {
                _lotsWaitingSection.Visibility = ViewStates.Visible;
            }
            else
            {
                _lotsWaitingSection.Visibility = ViewStates.Gone;
            }
        }
    }
}
