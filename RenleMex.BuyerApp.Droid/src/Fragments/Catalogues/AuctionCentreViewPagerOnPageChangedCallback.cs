/*
 * Forwards ViewPager2 page selections to the auction centre view model by casting the page index
 * to SalesListType, so page order must match the enum's numeric values: selecting page 1 sets the
 * member whose value is 1.
 */
using AndroidX.ViewPager2.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;

namespace RenleMex.BuyerApp.Droid.Fragments.Catalogues
{
    public class AuctionCentreViewPagerOnPageChangedCallback : ViewPager2.OnPageChangeCallback
    {
        private AuctionCentreViewModel _viewModel;

        public AuctionCentreViewPagerOnPageChangedCallback(AuctionCentreViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void OnPageSelected(int position)
        {
            _viewModel.SalesListType = (SalesListType) position;
        }
    }
}
