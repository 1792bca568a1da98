/*
 * Renders a selectable tile for one collection method: an icon picked from the method type, a
 * title, and an activated state that follows the view model's IsSelected. A click anywhere on the
 * item view passes the bound view model to ItemSelectedListener. Bind detaches the previous
 * selection binding before attaching a new one, so a recycled tile tracks only its current item.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections
{
    public class CollectionMethodViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<CollectionMethodTileViewModel>
    {
        private CollectionMethodTileViewModel _viewModel;
        private ImageView _collectionMethodImageView;
        private TextView _collectionMethodNameTextView;

        private readonly List<Binding> _bindings = new List<Binding>();
        
        public CollectionMethodViewHolder(View itemView) : base(itemView)
        {
            _collectionMethodImageView = itemView.FindViewById<ImageView>(Resource.Id.collectionMethodImageView);
            _collectionMethodNameTextView = itemView.FindViewById<TextView>(Resource.Id.collectionMethodNameTextView);
            // Hooked once; the handler reads _viewModel at tap time, so it reports whichever item
            // is bound when the tap happens.
            itemView.Click += OnItemSelected;
        }
        
        public IItemSelectedListener<CollectionMethodTileViewModel> ItemSelectedListener{ get; set; }

        public void Bind(CollectionMethodTileViewModel viewModel)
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
            // Maps Transport, Driver and Collection to their own drawables; any other type falls
            // through to resource id 0.
            _collectionMethodImageView.SetImageResource(_viewModel.CollectionMethodType switch
            {
                CollectionSummaryViewModel.CollectionMethodType.Transport => Resource.Drawable.collectionMethodTransport,
                CollectionSummaryViewModel.CollectionMethodType.Driver => Resource.Drawable.collectionMethodDriver,
                CollectionSummaryViewModel.CollectionMethodType.Collection => Resource.Drawable.collectionMethodCollection,
                _ => 0
            });
            _collectionMethodNameTextView.Text = _viewModel.Title;
            // Built from the enum name, so Driver gives "DriverViewHolder" and each method type
            // gets a distinct label.
            ItemView.ContentDescription = $"{_viewModel.CollectionMethodType}ViewHolder";
            // One-way binding from IsSelected to Activated, so the tile's activated styling
            // follows later changes the view model raises, not just the value present at Bind.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected, () => ItemView.Activated));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }
    }
}
