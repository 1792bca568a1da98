/*
 * Displays one filter value row with a checkmark that follows the view model's IsSelected, and
 * reports taps to ItemSelectedListener along with the bound view model. Each Bind first detaches
 * the bindings kept in _bindings, then sets the text and attaches a new IsSelected binding, so a
 * recycled holder reacts only to its current view model. SafeDispose does the same detaching.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using EventHandler = System.EventHandler;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class PurchasesFilterViewHolder : ItemViewHolder, IVerticalDecoratedViewHolder, IVerticalDecoratedViewHolderWithHorizontalPadding, ISelectableViewHolder<PurchasesFilterCellViewModel>, ISafeDisposable
    {
        private PurchasesFilterCellViewModel _viewModel;
        private TextView _filterValue;
        private ImageView _selectedCheckmark;

        private readonly List<Binding> _bindings = new List<Binding>();

        public PurchasesFilterViewHolder(View view) : base(view)
        {
            _filterValue = view.FindViewById<TextView>(Resource.Id.filterValueTextView);
            _selectedCheckmark = view.FindViewById<ImageView>(Resource.Id.selectedCheckmark);

            // Subscribed once here rather than in Bind, so rebinding never stacks click handlers;
            // the handler reads _viewModel at tap time.
            view.Click += OnItemSelected;
        }

        public int TopSeparatorHeightInPixels
        {
            get { return default; }
        }

        public int BottomSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.separator_height); }
        }

        public int LeftPaddingInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.standard_padding); }
        }

        public int RightPaddingInPixels
        {
            get { return default; }
        }

        public IItemSelectedListener<PurchasesFilterCellViewModel> ItemSelectedListener { get; set; }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(PurchasesFilterCellViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;
            Bind();
        }

        private void Unbind() => _bindings.DetachAll();

        private void Bind()
        {
            // DisplayName is copied once per Bind, not bound.
            _filterValue.Text = _viewModel.DisplayName;

            // Kept in _bindings so the next Bind or SafeDispose can detach it; without that, the
            // old view model's changes would still move this row's checkmark.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(OnSelectionChanged));
        }

        private void OnSelectionChanged()
        {
            // Invisible rather than Gone keeps the checkmark's space, so the row layout doesn't
            // shift on toggle; the content description exposes the state to accessibility
            // services.
            _selectedCheckmark.Visibility = _viewModel.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
            ItemView.ContentDescription = _viewModel.IsSelected ? "Checked" : "Unchecked";
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // Without a listener the tap is ignored; before any Bind the listener receives null.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
