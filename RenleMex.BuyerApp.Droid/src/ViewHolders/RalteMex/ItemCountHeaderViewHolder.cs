/*
 * Fills one header TextView with a count line for purchases, deliveries or claims, depending on
 * which Bind overload is called. The purchases and claims overloads set the text first and only
 * then style parts of it, so those styling calls depend on the text already being in place.
 */
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class ItemCountHeaderViewHolder : RecyclerView.ViewHolder
    {
        private Android.Widget.TextView _itemCountTextView;

        public ItemCountHeaderViewHolder(Android.Views.View view) : base(view)
        {
            _itemCountTextView = view.FindViewById<Android.Widget.TextView>(Resource.Id.PurchasesPurchasedVehiclesCountTextView);
        }

        public void Bind(PurchasesViewModel viewModel)
        {
            _itemCountTextView.Text = viewModel.PurchasedVehiclesCountHeader;
            // The count is passed as its ToString form, e.g. 12 becomes "12", so it has to match
            // how PurchasedVehiclesCountHeader writes the number.
            _itemCountTextView.BoldSubstring(viewModel.PurchasedVehiclesCount.ToString());
        }

        public void Bind(DeliveryVehiclesViewModel viewModel)
        {
            _itemCountTextView.Text = viewModel.HeaderText;
        }

        public void Bind(ClaimsViewModel viewModel)
        {
            _itemCountTextView.Text = viewModel.ClaimsNumberText;
            // The substring given for gray is the whole ClaimsNumberText, so all of it is colored
            // before the number is made bold.
            _itemCountTextView.ColorSubstring(viewModel.ClaimsNumberText, Resource.Color.obrovio_gray);
            _itemCountTextView.BoldSubstring(viewModel.ClaimsNumberValue.ToString());
        }
    }
}
