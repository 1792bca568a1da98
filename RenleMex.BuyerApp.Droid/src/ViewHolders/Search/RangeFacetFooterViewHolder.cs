/*
 * The footer row of a range facet holds one toggle view for each footer toggle view model. Bind
 * reuses the row's LinearLayout children: it sizes the child views to the number of toggle view
 * models, then binds each child to the view model at the same index. The separator properties give
 * the item decoration no top divider and a bottom divider of the div_height dimension.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using System.Collections.Generic;
using static GalaSoft.MvvmLight.Helpers.Extensions;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class RangeFacetFooterViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private RangeFacetViewModel _viewModel;
        private readonly List<Binding> _bindings = new List<Binding>();

        public RangeFacetFooterViewHolder(View itemView) : base(itemView)
        {
        }

        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.div_height);

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(RangeFacetViewModel viewModel)
        {
            // Bindings left from an earlier view model are detached before the new one is stored,
            // so a recycled holder starts empty.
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
            // The item view must be a LinearLayout; `as` gives null for any other type, and the
            // calls below would then throw.
            var containerView = ItemView as LinearLayout;

            var toggleCount = _viewModel.FooterToggleViewModels.Count;

            containerView.RemoveViewsIfNeeded(toggleCount);
            containerView.AddViewsIfNeeded(toggleCount, CreateToggleView);

            // Every child from 0 to toggleCount - 1 must be a RangeFooterToggleView, or the `as`
            // cast gives null and Bind throws.
            for (var i = 0; i < toggleCount; i++)
            {
                (containerView.GetChildAt(i) as RangeFooterToggleView).Bind(_viewModel.FooterToggleViewModels[i]);
            }
        }

        private View CreateToggleView()
        {
            return new RangeFooterToggleView(ItemView.Context);
        }
    }
}
