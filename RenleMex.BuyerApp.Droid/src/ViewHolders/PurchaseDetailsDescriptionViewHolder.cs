/*
 * Shows the description, sale information and sale type text of a purchase details entry. It also
 * reports separator heights for vertical item decoration: none above, and a dimension resource
 * below.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.ItemDecoration;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class PurchaseDetailsDescriptionViewHolder : RecyclerView.ViewHolder, IPurchaseDetailsCell, IVerticalDecoratedViewHolder
    {
        PurchaseDetailsDescriptionCellViewModel _viewModel;

        TextView _descriptionTextView;
        TextView _saleInfoTextView;
        TextView _saleTypeTextView;

        public PurchaseDetailsDescriptionViewHolder(View view) : base(view)
        {
            _descriptionTextView = view.FindViewById<TextView>(Resource.Id.PurchaseDetailsDescriptionCell_Description);
            _saleInfoTextView = view.FindViewById<TextView>(Resource.Id.PurchaseDetailsDescriptionCell_SaleInformation);
            _saleTypeTextView = view.FindViewById<TextView>(Resource.Id.PurchaseDetailsDescriptionCell_SaleType);
        }

        /// <summary>
        /// No space is reserved above this cell.
        /// </summary>
        public int TopSeparatorHeightInPixels => 0;

        /// <summary>
        /// Read from resources on every access; GetDimensionPixelSize converts the dimension to
        /// whole pixels for the current screen density.
        /// </summary>
        public int BottomSeparatorHeightInPixels => ItemView.Resources
            .GetDimensionPixelSize(Resource.Dimension.purchaseDetailsTripleVerticalLargeBottomMargin_24dp);

        public void Bind(IPurchaseDetailsCellViewModel viewModel)
        {
            // The cast requires the concrete description view model; passing any other
            // IPurchaseDetailsCellViewModel throws InvalidCastException here.
            _viewModel = (PurchaseDetailsDescriptionCellViewModel)viewModel;

            _descriptionTextView.Text = _viewModel.Description;
            _saleInfoTextView.Text = _viewModel.SaleInformation;
            _saleTypeTextView.Text = _viewModel.SaleTypeName;
        }
    }
}
