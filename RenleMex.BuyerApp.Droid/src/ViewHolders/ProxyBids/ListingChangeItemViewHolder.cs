/*
 * Shows one listing change in a recycler list by copying the view model's ChangeText into its
 * single text view, read straight from the element passed to Bind.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;

namespace RenleMex.BuyerApp.Droid.ViewHolders.ProxyBids
{
    public class ListingChangeItemViewHolder : RecyclerView.ViewHolder
    {
        readonly TextView _groupTextView;

        public ListingChangeItemViewHolder(View view) : base(view)
        {
            _groupTextView = view.FindViewById<TextView>(Resource.Id.groupTextView);
        }

        public void Bind(ListingChangeItemViewModel element)
        {
            _groupTextView.Text = element.ChangeText;
        }
    }
}
