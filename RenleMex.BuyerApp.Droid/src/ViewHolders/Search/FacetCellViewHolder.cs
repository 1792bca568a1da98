/*
 * Renders one facet row in a sectioned list, showing the facet's name and a summary of its applied
 * values, and mutes both when the facet is disabled. Bind detaches any earlier bindings, stores
 * the view model, then binds the two texts and recolours them whenever IsEnabled's binding fires.
 * A click reports the currently bound view model to ItemSelectedListener. SafeDispose detaches the
 * same bindings.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class FacetCellViewHolder : ItemViewHolder, ISelectableViewHolder<FacetCellViewModel>, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private FacetCellViewModel _viewModel;
        private readonly TextView _facetNameTextView;
        private readonly TextView _selectedValuesTextView;
        
        /// <summary>
        /// Every binding from Bind is collected here so Unbind can detach them together before the
        /// next view model is attached.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        
        public FacetCellViewHolder(View view) : base(view)
        {
            // Kept for UpdateEnabledState, which resolves colours through this view's Context.
            View = view;
            
            _facetNameTextView = view.FindViewById<TextView>(Resource.Id.text_facet_name);
            _selectedValuesTextView = view.FindViewById<TextView>(Resource.Id.text_facet_selected_values);
            
            // Registered once; the handler reads _viewModel at click time, so it reports the most
            // recent Bind.
            view.Click += OnItemSelected;
        }
        
        public IItemSelectedListener<FacetCellViewModel> ItemSelectedListener { get; set; }
        
        public View View { get; }
        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => 0;

        public void SafeDispose()
        {
            Unbind();
        }
        
        public void Bind(FacetCellViewModel viewModel)
        {
            // Runs first so the previous row's bindings are detached before _viewModel is
            // replaced.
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
            _bindings.Add(this.SetBinding(() => _viewModel.FacetName, () => _facetNameTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.AppliedValuesText, () => _selectedValuesTextView.Text));
            
            // Colours are recomputed only through this callback, so
            // ShouldHighlightAppliedValuesLabel is read when IsEnabled's binding fires, not when
            // the highlight flag itself changes.
            _bindings.Add(this.SetBinding(() => _viewModel.IsEnabled)
                .WhenSourceChanges(UpdateEnabledState));
        }

        private void UpdateEnabledState()
        {
            // Both defaults are overwritten by either branch below.
            var selectedValuesTextColor = default(Android.Graphics.Color);
            var facetNameTextColor = default(Android.Graphics.Color);
            
            // Enabled: the name uses OBROVIOText and the applied-values text uses
            // OBROVIO_pelorousAzure only when ShouldHighlightAppliedValuesLabel is true. Disabled:
            // both texts use OBROVIO_slatestone10, whatever the highlight flag says.
            if (_viewModel.IsEnabled)
            {
                    selectedValuesTextColor = View.Context.GetColorCompat(_viewModel.ShouldHighlightAppliedValuesLabel ? Resource.Color.OBROVIO_pelorousAzure : Resource.Color.OBROVIOText);
                    facetNameTextColor = View.Context.GetColorCompat(Resource.Color.OBROVIOText);
            }
            else
            {
                selectedValuesTextColor = View.Context.GetColorCompat(Resource.Color.OBROVIO_slatestone10);
                facetNameTextColor = View.Context.GetColorCompat(Resource.Color.OBROVIO_slatestone10);
            }
            
            _selectedValuesTextView.SetTextColor(selectedValuesTextColor);
            _facetNameTextView.SetTextColor(facetNameTextColor);
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // Nothing is reported when no listener is attached.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
