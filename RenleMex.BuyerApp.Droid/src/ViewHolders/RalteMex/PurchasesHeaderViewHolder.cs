/*
 * Fills the single text view of a RecyclerView header row from either a purchases or a
 * delivery-vehicles view model, looking the view up once per holder.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    /// <summary>
    /// Header showing the purchase count text; the same layout also serves the delivery vehicles
    /// list.
    /// </summary>
    public class PurchasesHeaderViewHolder : RecyclerView.ViewHolder
    {
        private TextView _purchasesCountTextView;

        public PurchasesHeaderViewHolder(View view) : base(view)
        {
            // The inflated layout must contain purchasesCount, since both Bind overloads write to
            // this field without a null check.
            _purchasesCountTextView = view.FindViewById<TextView>(Resource.Id.purchasesCount);
        }

        public void Bind(PurchasesViewModel viewModel)
        {
            _purchasesCountTextView.Text = viewModel.PurchasedVehiclesCountHeader;
        }

        /// <summary>
        /// Rebinding a reused holder overwrites any earlier text.
        /// </summary>
        public void Bind(DeliveryVehiclesViewModel viewModel)
        {
            _purchasesCountTextView.Text = viewModel.HeaderText;
        }
    }
}
