/*
 * Renders a selectable delivery address row. Its selected state shows both as the item view's
 * Activated flag and as bold address and postcode text. A click on the row sends the bound view
 * model to ItemSelectedListener. The vertical decoration properties ask for a separator above each
 * row, sized from the deliveryAddressTopSeparator dimension, and none below.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Adapters;
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Deliveries
{
    public class DeliveryAddressViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<DeliveryAddressViewModel>, IVerticalDecoratedViewHolder
    {
        private DeliveryAddressViewModel _viewModel;
        private TextView _addressValueTextView;
        private TextView _postCodeTextView;

		private readonly List<Binding> _bindings = new List<Binding>();
        
        public DeliveryAddressViewHolder(View itemView) : base(itemView)
        {
            _addressValueTextView = itemView.FindViewById<TextView>(Resource.Id.deliveryAddressValueTextView);
            _postCodeTextView = itemView.FindViewById<TextView>(Resource.Id.deliveryAddressPostCodeTextView);
            // Hooked once; the handler reads _viewModel at tap time, so a recycled row reports its
            // current item.
            itemView.Click += OnItemSelected;
        }

        public IItemSelectedListener<DeliveryAddressViewModel> ItemSelectedListener { get; set; }
        /// <summary>
        /// Read from resources on every access and returned in pixels.
        /// </summary>
        public int TopSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.deliveryAddressTopSeparator);
        public int BottomSeparatorHeightInPixels => 0;

        public void Bind(DeliveryAddressViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }
        
        private void OnItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
        
        private void Bind()
        {
            _addressValueTextView.Text = _viewModel.FormattedAddressName;
            _postCodeTextView.Text = _viewModel.PostCode;
            // Selection styling is applied in UpdateSelection, which runs through
            // WhenSourceChanges when IsSelected changes. The binding is detached on the next Bind,
            // so an old view model stops restyling this recycled row.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(UpdateSelection));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }
        
        private void UpdateSelection()
        {
            ItemView.Activated = _viewModel.IsSelected;
            // A null typeface makes Android use the default typeface in the chosen style, Bold
            // when selected and Normal otherwise.
            _addressValueTextView.SetTypeface(null, _viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            _postCodeTextView.SetTypeface(null,_viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
        }
    }
}
