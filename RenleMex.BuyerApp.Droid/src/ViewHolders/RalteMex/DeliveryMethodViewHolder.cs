/*
 * Shows one invoice delivery method option, with an icon picked from its type and a title, and
 * mirrors the view model's IsSelected onto the row's Activated state through an MVVM Light
 * binding. Bind first detaches the bindings made for the previous view model, then stores the new
 * one and creates a fresh binding, so a recycled holder follows only its current item. A tap
 * anywhere on the row forwards the bound view model to ItemSelectedListener.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class DeliveryMethodViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<InvoiceDeliveryMethodViewModel>
    {
        private TextView _titleTextView;
        private ImageView _tileIconImageView;

        private InvoiceDeliveryMethodViewModel _viewModel;

        /// <summary>
        /// Bindings created by the private Bind; Unbind detaches them all when the holder is given
        /// another view model.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public IItemSelectedListener<InvoiceDeliveryMethodViewModel> ItemSelectedListener { get; set; }

        public DeliveryMethodViewHolder(View itemView) : base(itemView)
        {
            _tileIconImageView = itemView.FindViewById<ImageView>(Resource.Id.InvoiceDeliveryMethodImage);
            _titleTextView = itemView.FindViewById<TextView>(Resource.Id.InvoiceDeliveryMethodTitle);

            itemView.Click += OnItemSelected;
        }

        public void Bind(InvoiceDeliveryMethodViewModel viewModel)
        {
            // Must run before _viewModel is replaced, or the old binding would keep pushing the
            // previous item's IsSelected onto this recycled row.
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
            // Email maps to the envelope drawable and post to the truck drawable; any other type
            // passes 0 as the resource id.
            _tileIconImageView.SetImageResource(_viewModel.InvoiceDeliveryMethodType switch
            {
                Core.ViewModels.RalteMex.InvoiceDeliveryMethodType.EmailInvoice => Resource.Drawable.ic_envelope,
                Core.ViewModels.RalteMex.InvoiceDeliveryMethodType.PostInvoice => Resource.Drawable.ic_truck,
                _ => 0
            });

            _titleTextView.Text = _viewModel.Title;

            // One-way binding: each IsSelected change updates ItemView.Activated, which drives the
            // row's activated-state styling.
            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected, () => ItemView.Activated));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }
    }
}
