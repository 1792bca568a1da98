/*
 * Shows the left and right texts of a section header in the tracked vehicle list. One-way bindings
 * to the section's view model update the labels whenever those properties change. Bind detaches
 * the previous model's bindings before attaching new ones, and SafeDispose detaches them when the
 * header is released.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists
{
    public class TrackedVehicleSectionViewHolder : HeaderViewHolder, ISafeDisposable
    {
        private TextView _leftLabelTextView;
        private TextView _rightLabelTextView;

        private IVehiclesSectionViewModel _viewModel;
        private View _view;

        /// <summary>
        /// Keeps the Binding objects referenced so they stay attached and can be detached later.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public TrackedVehicleSectionViewHolder(View view) : base(view)
        {
            _view = view;
            _leftLabelTextView = _view.FindViewById<TextView>(Resource.Id.VehicleSection_LeftLabel);
            _rightLabelTextView = _view.FindViewById<TextView>(Resource.Id.VehicleSection_RightLabel);
        }


        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(IVehiclesSectionViewModel viewModel)
        {
            // Without this, a recycled header would keep updating from the section it showed
            // before.
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void Bind()
        {
            _bindings.Add(this.SetBinding(() => _viewModel.LeftLabelText, () => _leftLabelTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.RightLabelText, () => _rightLabelTextView.Text));
        }
    }
}
