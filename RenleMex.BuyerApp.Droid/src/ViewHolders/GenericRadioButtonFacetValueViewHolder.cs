/*
 * Renders one facet value as a radio-style row with a name and results count, using a
 * CheckableImageView as the radio. Bind swaps the model, sets the texts, and binds IsEnabled and
 * IsSelected to the disabled overlay and the checked state. Unlike the checkbox row, a tap does
 * not change the model itself: it passes the model to ItemSelectedListener, and the IsSelected
 * binding redraws the radio once the selection changes.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class GenericRadioButtonFacetValueViewHolder : ItemViewHolder, ISelectableViewHolder<GenericFacetValueViewModel>
    {
        private GenericFacetValueViewModel _viewModel;
        private CheckableImageView _facetValueRadioButton;
        private TextView _facetValueName;
        private TextView _vehicleCount;
        private View _facetCheckboxOverlay;
        private View _disabledAlphaView;

        /// <summary>
        /// Detached by Unbind at the start of each Bind so a recycled row no longer follows its
        /// previous model.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public GenericRadioButtonFacetValueViewHolder(View view) : base(view)
        {
            _facetValueRadioButton = view.FindViewById<CheckableImageView>(Resource.Id.facet_value_radiobutton);
            _facetValueName = view.FindViewById<TextView>(Resource.Id.facet_value_name);
            _vehicleCount = view.FindViewById<TextView>(Resource.Id.vehicle_count);
            _facetCheckboxOverlay = view.FindViewById<View>(Resource.Id.facet_checkbox_overlay);
            _disabledAlphaView = view.FindViewById<View>(Resource.Id.disabledAlphaView);

            // Tapping the row or the overlay above the radio reports the same selection.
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
            // FacetResultsCount is formatted with ToString, so 7 shows as "7"; a null model leaves
            // the text null.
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
            _disabledAlphaView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.IsEnabled);
        }

        private void UpdateSelection()
        {
            // Keeps the row's activated state and the radio's checked state equal to IsSelected.
            ItemView.Activated = _viewModel.IsSelected;
            _facetValueRadioButton.IsChecked = _viewModel.IsSelected;
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
