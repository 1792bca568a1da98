/*
 * Supplies the auction centre's ViewPager2 pages, one sale list fragment per tab. The page count
 * comes from the view model's Tabs, and each position maps to a fixed sales list type.
 */
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.ViewPager2.Adapter;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;

namespace RenleMex.BuyerApp.Droid.Fragments.Catalogues
{
    public class TabbedAuctionCentrePagerAdapter : FragmentStateAdapter
    {
        private AuctionCentreViewModel _viewModel;

        public TabbedAuctionCentrePagerAdapter(FragmentManager fm, AuctionCentreViewModel viewModel, Lifecycle lifecycle) :
            base(fm, lifecycle)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// The page count comes from the tab titles; CreateFragment handles only positions 0 and 1,
        /// so the tabs must match that order.
        /// </summary>
        public override int ItemCount => _viewModel.Tabs.Length;
        
        /// <summary>
        /// Position 0 gives today's sales and position 1 gives tomorrow's. Any other position
        /// returns null, so a third tab would have no page of its own.
        /// </summary>
        public override Fragment CreateFragment(int position)
        {
            switch (position)
            {
                case 0:
                    return AuctionCentreSaleListFragment.NewInstance(SalesListType.Today);
                case 1:
                    return AuctionCentreSaleListFragment.NewInstance(SalesListType.Tomorrow);
                default:
                    return null;
            }
        }
    }
}
