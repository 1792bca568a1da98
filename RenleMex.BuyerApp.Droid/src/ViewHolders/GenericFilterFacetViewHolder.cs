/*
 * Shows a filter facet row whose selected values appear as a strip of FacetSelectionView labels.
 * Changes to the model's AllValues and to the strip's width both call the model's
 * ComputeSelectionLabels with the available width and the MeasureLabel callback, and the
 * DisplayedValues binding rebuilds the strip. Label views removed from the strip go into a cache
 * list supplied by the caller and are reused before new ones are made. A tap hands the model to
 * ItemSelectedListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class GenericFilterFacetViewHolder : ItemViewHolder, ISelectableViewHolder<ISortFilterCellViewModel>, ISafeDisposable
    {
        /// <summary>
        /// Pool of detached label views; the list comes from the caller, so several holders can
        /// draw on the same pool.
        /// </summary>
        private List<FacetSelectionView> _cachedViews;
        private GenericFacetOptionViewModel _viewModel;
        private TextView _facetName;
        private FacetSelectionView _measureView;
        private LinearLayout _selectionsLayout;

        private readonly List<Binding> _bindings = new List<Binding>();

        public GenericFilterFacetViewHolder(View view, List<FacetSelectionView> cache) : base(view)
        {
            _facetName = view.FindViewById<TextView>(Resource.Id.facet_name);
            // Never added to the layout; it only measures label widths for MeasureLabel.
            _measureView = new FacetSelectionView(view.Context);
            _selectionsLayout = view.FindViewById<LinearLayout>(Resource.Id.facet_selections_layout);

            _cachedViews = cache;
            _selectionsLayout.LayoutChange += OnLayoutChange;

            view.Click += OnItemSelected;
        }

        public IItemSelectedListener<ISortFilterCellViewModel> ItemSelectedListener { get; set; }

        public void SafeDispose() => Unbind();

        public void Bind(GenericFacetOptionViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        private void Bind()
        {
            _facetName.Text = _viewModel?.Label;

            // Text
            _bindings.Add(
                this.SetBinding(() => _viewModel.DisplayedValues)
                .WhenSourceChanges(UpdateDisplayedValues));

            // Chips
            _bindings.Add(
                this.SetBinding(() => _viewModel.AllValues)
                .WhenSourceChanges(ComputeSelectionLabels));
        }

        private void ComputeSelectionLabels()
        {
            // Uses the layout's current Width, which Android reports as 0 until the layout has
            // been laid out.
            _viewModel.ComputeSelectionLabels(_selectionsLayout.Width, MeasureLabel);
        }

        private void OnLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            int width = e.Right - e.Left;
            // Recomputes only when the width changes, for example from 300 to 420 pixels, not on
            // moves or height-only changes; Post defers the work past the current layout pass, and
            // the captured width is used rather than rereading the view.
            if (e.OldRight - e.OldLeft != width)
            {
                _selectionsLayout.Post(() => _viewModel.ComputeSelectionLabels(width, MeasureLabel));
            }
        }

        private void UpdateDisplayedValues()
        {
            if (_viewModel.DisplayedValues is null)
            {
                return;
            }
            // Trims from the front into the cache: 5 children and 3 values moves 2 views to the
            // cache.
            while (_selectionsLayout.ChildCount > _viewModel.DisplayedValues.Count)
            {
                FacetSelectionView fsv = _selectionsLayout.GetChildAt(0) as FacetSelectionView;
                _selectionsLayout.RemoveViewAt(0);
                _cachedViews.Add(fsv);
            }

            // Grows by reusing cached views first, then creating new ones: 1 child, 3 values and 1
            // cached view reuses that one and creates another.
            while (_selectionsLayout.ChildCount < _viewModel.DisplayedValues.Count)
            {
                if (_cachedViews.Any())
                {
                    FacetSelectionView fsv = _cachedViews[0];
                    _cachedViews.Remove(fsv);
                    _selectionsLayout.AddView(fsv);
                }
                else
                {
                    _selectionsLayout.AddView(CreateLabel());
                }
            }

            // Child count now equals the value count, so each index has a label to receive its
            // text.
            for (int i = 0; i < _viewModel.DisplayedValues.Count; ++i)
            {
                (_selectionsLayout.GetChildAt(i) as FacetSelectionView).Text = _viewModel.DisplayedValues[i];
            }
        }

        private View CreateLabel()
            => new FacetSelectionView(ItemView.Context);

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private int MeasureLabel(string label)
        {
            _measureView.Text = label;
            // MeasuredWidth is read after ForceMeasure, so it reflects the label just assigned.
            _measureView.ForceMeasure();
            return _measureView.MeasuredWidth;
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }

    }
}
