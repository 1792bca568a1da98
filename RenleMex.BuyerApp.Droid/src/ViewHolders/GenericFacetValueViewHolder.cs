/*
 * Renders one selectable facet value as a checkbox row with a name and a results count. Bind swaps
 * the view model, sets the static texts, and adds bindings so changes to IsEnabled and IsSelected
 * redraw the disabled overlay and the checked state. Clicking the row or its checkbox overlay
 * toggles IsSelected on the model directly, and the IsSelected binding then mirrors that change
 * into the checkbox.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class GenericFacetValueViewHolder : ItemViewHolder, ISelectableViewHolder<GenericFacetValueViewModel>
    {
        private GenericFacetValueViewModel _viewModel;
        private CheckBox _facetValueCheckbox;
        private TextView _facetValueName;
        private TextView _vehicleCount;
        private View _facetCheckboxOverlay;
        private View _disabledAlphaView;

        /// <summary>
        /// Bindings made in Bind; kept so Unbind can detach them before a recycled holder gets a
        /// new model.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public GenericFacetValueViewHolder(View view) : base(view)
        {
            _facetValueCheckbox = view.FindViewById<CheckBox>(Resource.Id.facet_value_checkbox);
            _facetValueName = view.FindViewById<TextView>(Resource.Id.facet_value_name);
            _vehicleCount = view.FindViewById<TextView>(Resource.Id.vehicle_count);
            _facetCheckboxOverlay = view.FindViewById<View>(Resource.Id.facet_checkbox_overlay);
            _disabledAlphaView = view.FindViewById<View>(Resource.Id.disabledAlphaView);

            // Row and overlay share one handler, so a tap on either flips the selection once.
            view.Click += OnItemSelected;
            _facetCheckboxOverlay.Click += OnItemSelected;
        }

        public IItemSelectedListener<GenericFacetValueViewModel> ItemSelectedListener { get; set; }

        public void Bind(GenericFacetValueViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        private void Bind()
        {
            _facetValueName.Text = _viewModel?.FacetValueName;
            // With a null model the null-conditional leaves both texts null; a count of 12 shows
            // as "12".
            _vehicleCount.Text = _viewModel?.FacetResultsCount.ToString();

            // Visibility
            _bindings.Add(
                this.SetBinding(() => _viewModel.IsEnabled)
                .WhenSourceChanges(UpdateEnabledState));

            _bindings.Add(
                this.SetBinding(() => _viewModel.IsSelected)
                .WhenSourceChanges(UpdateSelection));
        }

        private void UpdateEnabledState()
        {
            // The overlay is driven by the negated IsEnabled, so its visibility tracks the
            // disabled state.
            _disabledAlphaView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.IsEnabled);
        }

        private void UpdateSelection()
        {
            ItemView.Activated = _viewModel.IsSelected;
            if (_viewModel.IsSelected)
            {
                _facetValueCheckbox.Checked = true;
            }
            else
            {
                _facetValueCheckbox.Checked = false;
            }
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // Toggles rather than sets, so two taps return the value to its original state.
            _viewModel.IsSelected = !_viewModel.IsSelected;
        }
    }
}
