/*
 * Row for one sort option: it shows the option's title and a checkmark tied to IsSelected, and
 * reports clicks to ItemSelectedListener. Bind detaches earlier bindings, copies the title once
 * and binds IsSelected so each change reruns UpdateSelection. SafeDispose detaches them as well.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Sundry
{
    public class SundrySortOptionViewHolder : ItemViewHolder, ISelectableViewHolder<SundryInvoiceSortOptionViewModel> , ISafeDisposable
    {
        private TextView _sortOptionTitle;
        private ImageView _sortOptionCheckmark;
        private SundryInvoiceSortOptionViewModel _viewModel;
        
        private readonly List<Binding> _bindings = new List<Binding>();

        public SundrySortOptionViewHolder(View view) : base(view)
        {
            _sortOptionTitle = view.FindViewById<TextView>(Resource.Id.sortSwitchOptionTitle);
            _sortOptionCheckmark = view.FindViewById<ImageView>(Resource.Id.sortSwitchSelectedCheckmark);

            // Wired once in the constructor; the handler reads _viewModel when clicked, so it
            // reports whichever option was bound last.
            view.Click += OnItemSelected;
        }
        
        public IItemSelectedListener<SundryInvoiceSortOptionViewModel> ItemSelectedListener { get; set; }
        
        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(SundryInvoiceSortOptionViewModel viewModel)
        {
            // Runs before _viewModel is replaced so the previous option's IsSelected binding is
            // detached first.
            Unbind();
            
            _viewModel = viewModel;
            // Copied once, unlike IsSelected, so title changes need another Bind.
            _sortOptionTitle.Text = _viewModel.Title;
            
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected)
                .WhenSourceChanges(UpdateSelection));
        }

        private void UpdateSelection()
        {
            // Visibility comes from the shared converter, given the current IsSelected value.
            _sortOptionCheckmark.Visibility = BindingConverters.VisibilityInvisibleConverter(_viewModel.IsSelected);
        }
        
        private void OnItemSelected(object sender, EventArgs e)
        {
            // Does nothing when no listener is set.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
        
        private void Unbind()
        {
            _bindings.DetachAll();
        }
    }
}
