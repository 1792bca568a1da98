/*
 * Shows one selectable facet value row in a sectioned list: a name, a count and a checkmark that
 * appears only while the value is selected. Bind swaps in a new view model by first detaching the
 * old bindings and then creating fresh ones. The click handler, wired once in the constructor,
 * reports whichever view model was bound last to ItemSelectedListener. SafeDispose runs the same
 * detachment when the holder is torn down.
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
    public class CheckableFacetValueViewHolder<T> : ItemViewHolder, IVerticalDecoratedViewHolder, ISelectableViewHolder<T>, ISafeDisposable
        where T : IFacetValueCellViewModel
    {
        private TextView _nameTextView;
        private TextView _countTextView;
        private ImageView _checkboxImageView;
        private T _viewModel;

        /// <summary>
        /// Holds every binding made by Bind so that Unbind can hand them all to DetachAll when the
        /// holder is rebound or disposed.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        
        public CheckableFacetValueViewHolder(View view) : base(view)
        {
            _nameTextView = view.FindViewById<TextView>(Resource.Id.text_facet_value_name);
            _countTextView = view.FindViewById<TextView>(Resource.Id.text_facet_value_count);
            _checkboxImageView = view.FindViewById<ImageView>(Resource.Id.checkbox_facet_value);
            
            // Subscribed once per holder, not per Bind, so rebinding never stacks click handlers.
            view.Click += OnItemSelected;
        }
        
        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => 0;
        
        public IItemSelectedListener<T> ItemSelectedListener { get; set; }

        private IFacetValueCellViewModel ViewModel => _viewModel;

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(T viewModel)
        {
            // Runs before _viewModel changes so the previous row's bindings are passed to
            // DetachAll before new ones join the same list.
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
            _bindings.Add(this.SetBinding(() => ViewModel.Name, () => _nameTextView.Text));
            _bindings.Add(this.SetBinding(() => ViewModel.Count, () => _countTextView.Text));
            
            _bindings.Add(this.SetBinding(() => ViewModel.IsSelected)
                .WhenSourceChanges(HandleCheckmarkVisibility));
        }

        private void HandleCheckmarkVisibility()
        {
            // Invisible rather than Gone keeps the checkmark's space, so the name and count do not
            // shift when selection toggles.
            _checkboxImageView.Visibility = _viewModel.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            // Nothing happens when no listener is set.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
