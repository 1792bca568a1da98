/*
 * Turns one vendor of a sale cell into a display row: the name and lot-count text are fixed at
 * construction, and the row's command passes the row and its parent cell to a listener held only
 * by a weak reference.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;
using System;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{
    public class VendorViewModel
    {
        /// <summary>
        /// A weak reference keeps this row from holding its listener alive; once the listener is
        /// collected, the command does nothing.
        /// </summary>
        private System.WeakReference<IVendorViewViewModelListener> _listenerReference;

        public interface IVendorViewViewModelListener
        {
            void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel catalogueHeadingViewModel, VendorViewModel catalogueSaleViewModel);
        }

        internal VendorViewModel(AuctionCentreSaleCellViewModel saleCellViewModel, Vendor vendor, IVendorViewViewModelListener listener)
        {
            AuctionCentreSaleCellViewModel = saleCellViewModel;

            Vendor = vendor;
            VendorName = vendor.Name;
            // Runs after Vendor is assigned, because FormatAvailableLots reads
            // Vendor.LotsAvailable.
            LotsAvailable = FormatAvailableLots();

            _listenerReference = new System.WeakReference<IVendorViewViewModelListener>(listener);
            NavigateToVehicleResultsCommand = new RelayCommand(NavigateToVehicleResults);
            Url = Vendor.SearchUrl;
        }

        public string VendorName { get; internal set; }
        public string LotsAvailable { get; internal set; }
        public string Url { get; }
        public RelayCommand NavigateToVehicleResultsCommand { get; private set; }

        internal Vendor Vendor { get; }
        internal AuctionCentreSaleCellViewModel AuctionCentreSaleCellViewModel { get; }
        private IVendorViewViewModelListener Listener
        {
            get
            {
                // TryGetTarget leaves the result null once the target has been collected.
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        private string FormatAvailableLots()
        {
            // Only exactly 1 uses the singular text. Every other count, 0 included, uses the
            // plural text with the number formatted as n0 (group separators, no decimals), e.g.
            // 1234 shows as "1,234" under en-US.
            if (Vendor.LotsAvailable == 1)
            {
                return string.Format(AppResources.VendorAvailableLotsSingular, 1);
            }

            return string.Format(AppResources.VendorAvailableLotsPlural, $"{Vendor.LotsAvailable:n0}");
        }

        private void NavigateToVehicleResults()
        {
            Listener?.OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel, this);
        }
    }
}
