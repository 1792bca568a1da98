/*
 * A range facet value row that shows a left and a right label and reports taps. The constructor
 * caches both text views and subscribes to the row's Click once. A tap therefore goes to whichever
 * view model is bound at that moment, through ItemSelectedListener. Bind detaches the earlier MVVM
 * Light bindings before it attaches new ones, so a recycled holder stops updating from the
 * previous view model. SafeDispose detaches them when the holder is torn down.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using System;
using System.Collections.Generic;
using static GalaSoft.MvvmLight.Helpers.Extensions;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;
using View = Android.Views.View;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class RangeFacetValueCellViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, ISelectableViewHolder<RangeFacetValueCellViewModel>, ISafeDisposable
    {
        private RangeFacetValueCellViewModel _viewModel;
        private TextView _leftTextView;
        private TextView _rightTextView;
        private readonly List<Binding> _bindings = new List<Binding>();

        public RangeFacetValueCellViewHolder(View itemView) : base(itemView)
        {
            _leftTextView = itemView.FindViewById<TextView>(Resource.Id.left_text_view);
            _rightTextView = itemView.FindViewById<TextView>(Resource.Id.right_text_view);
            // The handler is attached only once, here, and not in Bind, so rebinding never adds
            // duplicate click handlers.
            itemView.Click += OnItemSelected;
        }

        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.div_height);

        public IItemSelectedListener<RangeFacetValueCellViewModel> ItemSelectedListener { get; set; }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(RangeFacetValueCellViewModel viewModel)
        {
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
            _bindings.Add(this.SetBinding(() => _viewModel.LeftLabel, () => _leftTextView.Text));
            // The right label uses a source-change callback instead of a plain text binding,
            // because the text must be recoloured each time it changes.
            _bindings.Add(this.SetBinding(() => _viewModel.RightLabel).WhenSourceChanges(HandleRightLabelChanged));
        }

        private void HandleRightLabelChanged()
        {
            _rightTextView.Text = _viewModel.RightLabel;
            // The highlighted part of the text is coloured after Text is set, because setting Text
            // again would replace the coloured text.
            _rightTextView.ColorSubstring(_viewModel.RightLabelHighlightedString, Resource.Color.highlighted_text);
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // The null-conditional call means taps made before a listener is assigned are ignored.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
