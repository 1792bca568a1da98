/*
 * Shows a purchases filter group's name as a sticky-list header row and tells the vertical item
 * decoration how much separator and horizontal padding to draw around it. Bind stores the view
 * model and sets the header text from it.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using EventHandler = System.EventHandler;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using System;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class PurchasesFilterGroupViewHolder : HeaderViewHolder, IVerticalDecoratedViewHolder, IVerticalDecoratedViewHolderWithHorizontalPadding
    {
        private PurchasesFilterGroupViewModel _viewModel;

        private TextView _nameTextView;

        public PurchasesFilterGroupViewHolder(View itemView) : base(itemView)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.purchasesFilterGroupName);
        }

        /// <summary>
        /// There is no separator above the header, and the shared separator_height dimension is
        /// used below it.
        /// </summary>
        public int TopSeparatorHeightInPixels
        {
            get { return default(int); }
        }

        public int BottomSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.separator_height); }
        }

        /// <summary>
        /// Only the left edge reports padding (standard_padding); the right edge reports zero.
        /// </summary>
        public int LeftPaddingInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.standard_padding); }
        }

        public int RightPaddingInPixels
        {
            get { return default(int); }
        }

        /// <summary>
        /// Name is copied, not bound, so a later change to it shows only after Bind runs again.
        /// </summary>
        public void Bind(PurchasesFilterGroupViewModel viewModel)
        {
            _viewModel = viewModel;
            _nameTextView.Text = _viewModel.Name;
        }
    }
}
