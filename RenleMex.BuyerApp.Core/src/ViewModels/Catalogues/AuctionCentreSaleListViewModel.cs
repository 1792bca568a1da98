/*
 * Holds the state of a list of sale cells: a collection and a ViewState created once in the
 * constructor, the empty-state and loading texts from resources, and a retry command that stays
 * null until code in the same assembly assigns it.
 */
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{
    public class AuctionCentreSaleListViewModel : ViewModelBase
    {
        public AuctionCentreSaleListViewModel()
        {
            ViewState = new ViewState();
            Sales = new SmartObservableCollection<AuctionCentreSaleCellViewModel>();
        }

        public SmartObservableCollection<AuctionCentreSaleCellViewModel> Sales { get; }
        public ViewState ViewState { get; }

        public string NoSalesAvailableTitle=> Resx.AppResources.NoSalesAvailable;
        public string NoSalesAvailableSubtitle=> Resx.AppResources.NoSalesAvailableSubtitle;
        public string LoadingText => Resx.AppResources.AuctionCentrePageLoadingText;

        public RelayCommand RetryLoadingSalesCommand { get; internal set; }
    }
}
