/*
 * Builds a menu with two bid options, proxy and provisional, and sends the user to the matching
 * screen when one is tapped. Each option cell carries its own click action, so the menu's item
 * command just runs whatever the tapped cell holds. The actual navigation goes to a host-assigned
 * service; the option cell type is a plain data holder with a type tag.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class BidsMenuViewModel : ViewModelBase
    {
        public SmartObservableCollection<BidsMenuOptionCellViewModel> BidOptions { get; } = new SmartObservableCollection<BidsMenuOptionCellViewModel>();

        public INavigationService NavigationService { get; set; }

        public string Title => AppResources.BidsMenuTitle;
        public string FooterTitle => AppResources.BidsMenuFooterTitle;
        public string FooterDetails => AppResources.BidsMenuFooterDetails;

        public RelayCommand<BidsMenuOptionCellViewModel> ItemClickCommand { get; }

        public BidsMenuViewModel()
        {
            // Each option is given a private navigation method as its click action, so the list
            // order here is also the display order.
            BidOptions.Add(new BidsMenuOptionCellViewModel(AppResources.ProxyBidOptionTitle, AppResources.ProxyBidOptionDetails, BidsMenuOptionCellViewModel.BidOptionTypeViewModel.Proxy, NavigateToProxyBids));
            BidOptions.Add(new BidsMenuOptionCellViewModel(AppResources.ProvisionalBidOptionTitle, AppResources.ProvisionalBidOptionDetails, BidsMenuOptionCellViewModel.BidOptionTypeViewModel.Provisional, NavigateToProvisionalBids));

            ItemClickCommand = new RelayCommand<BidsMenuOptionCellViewModel>(OnItemClicked);
        }

        private void OnItemClicked(BidsMenuOptionCellViewModel viewModel)
        {
            // The cell's own action is run; a cell made without an action is ignored.
            viewModel.ClickAction?.Invoke();
        }

        private void NavigateToProxyBids()
        {
            // A new, empty Input is passed each time, so the proxy bids screen always opens with
            // default input.
            NavigationService?.NavigateToProxyBids(new ProxyBidsViewModel.Input());
        }

        private void NavigateToProvisionalBids()
        {
            NavigationService?.NavigateToProvisionalBids();
        }

        public interface INavigationService
        {
            void NavigateToProxyBids(ProxyBidsViewModel.Input input);
            void NavigateToProvisionalBids();
        }
    }

    /// <summary>
    /// An immutable cell holding the text, a type tag and the action to run when the cell is
    /// tapped.
    /// </summary>
    public class BidsMenuOptionCellViewModel
    {

        public string Title { get; }
        public string Details { get; }

        public Action ClickAction { get; }
        public BidOptionTypeViewModel TypeViewModel { get; }

        public BidsMenuOptionCellViewModel(string title, string details, BidOptionTypeViewModel type, Action clickAction)
        {
            Title = title;
            Details = details;
            TypeViewModel = type;
            ClickAction = clickAction;
        }

        /// <summary>
        /// Only Proxy and Provisional are used by the menu above.
        /// </summary>
        public enum BidOptionTypeViewModel
        {
            Proxy = 0,
            Provisional = 1,
            MarketingInfo = 2,
            Bids = 3,
            None = 4
        }

    }
}
