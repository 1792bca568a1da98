/*
 * Presents one auction sale as a list cell. It reads and writes fields of the wrapped Sale, turns
 * them into display strings, and announces changes to those derived strings whenever a backing
 * value is set. Commands and vendor cells pass navigation and enter-sale requests to a listener
 * that is held only weakly, so requests are dropped once that listener has been collected. When
 * the sale has more than one vendor, MapVendors builds one vendor cell per vendor during
 * construction. The expand command then toggles the vendor list, logs the new state and asks a
 * weakly held layout to animate.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{
    public class AuctionCentreSaleCellViewModel : ViewModelBase, VendorViewModel.IVendorViewViewModelListener
    {
        /// <summary>
        /// Action name and parameter keys for the analytics event sent each time the vendor list is
        /// toggled.
        /// </summary>
        private const string VendorInteraction = "expand_vendors";
        private const string VendorListCurrentState = "vendor_list_current_state";
        private const string CurrentSale = "current_saleNo";
        private const string ExpandedState = "expanded";
        private const string CollapsedState = "collapsed";
        private const string LocalSales = "local_sales";

        public interface IAuctionCentreSaleCellViewModelListener
        {
            void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel cell, VendorViewModel vendorViewModel);
            void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel cell);
            void OnEnterSale(AuctionCentreSaleCellViewModel cell);
        }

        public interface IExpandableLayout
        {
            void ExpandAnimated();
            void CollapseAnimated();
        }

        /// <summary>
        /// Weak references keep the cell from holding its listener and layout alive, so both may
        /// read back as null later.
        /// </summary>
        private WeakReference<IAuctionCentreSaleCellViewModelListener> _listenerReference;
        private WeakReference<IExpandableLayout> _expandableLayoutReference;
        private bool _shouldDisplayEnterSaleButton;
        private IAnalyticsLogger _analyticsLogger;
        private bool _shouldDisplayVendorList;

        public SmartObservableCollection<VendorViewModel> Vendors { get; } = new SmartObservableCollection<VendorViewModel>();
        internal AuctionCentreSaleCellViewModel(Sale sale, IAuctionCentreSaleCellViewModelListener listener, IAnalyticsLogger analyticsLogger, bool shouldDisplayEnterSaleButton = false)
        {
            Sale = sale;
            _shouldDisplayEnterSaleButton = shouldDisplayEnterSaleButton;
            // SaleName and Url are read only once, here, so later changes on the Sale do not reach
            // them.
            SaleName = Sale.PublishedSaleName;
            // This assignment goes through the HallName setter, which writes the same value back
            // to Sale and raises a HorizontalHallTime change.
            HallName = Sale.HallName;
            Url = Sale.SearchUrl;
            _listenerReference = new WeakReference<IAuctionCentreSaleCellViewModelListener>(listener);
            NavigateToVehicleResultsCommand = new RelayCommand(NavigateToVehicleResults);
            EnterSaleCommand = new RelayCommand(EnterSale);
            ExpandVendorsCommand = new RelayCommand(ExpandVendorList);
            _analyticsLogger = analyticsLogger;
            // Runs last, after Sale is set, because it reads Sale.Vendors and passes this cell to
            // each vendor cell.
            MapVendors();
        }

        /// <summary>
        /// Reads ShouldDisplayVendorList, so it must run after the toggle to record the state the
        /// user just switched to. Vendor codes are joined with a comma and a space; for example,
        /// codes A1 and B2 give "A1, B2".
        /// </summary>
        private void LogVendorListExpandedState()
        {
            string expandedState = ShouldDisplayVendorList ? ExpandedState : CollapsedState;
            
            //Get names of all local sales
            string localSales = string.Join(", ", Sale.Vendors.Select(vendor => vendor.Code));
            Dictionary<string, string> dictionaryToLog = new Dictionary<string, string>()
            {
                   { CurrentSale, Sale.PublishedSaleName },
                   { LocalSales, localSales },
                   { VendorListCurrentState, expandedState }
            };

            _analyticsLogger.LogAction(VendorInteraction, dictionaryToLog);
        }

        public IExpandableLayout ExpandableLayout
        {
            get
            {
                // Null when no layout was ever assigned or when the assigned one has been
                // collected.
                IExpandableLayout target = null;
                _expandableLayoutReference?.TryGetTarget(out target);
                return target;
            }
            set => _expandableLayoutReference = new WeakReference<IExpandableLayout>(value);
        }

        public string SaleName { get; }

        /// <summary>
        /// Of the derived strings, only HorizontalHallTime is announced as changed by this setter.
        /// </summary>
        public string HallName
        {
            get => Sale.HallName;
            set
            {
                Sale.HallName = value;
                RaisePropertyChanged(nameof(HorizontalHallTime));
            }
        }

        /// <summary>
        /// Computed on every read and never cached, so bindings see new text only when a setter
        /// raises the matching change notification.
        /// </summary>
        public string VerticalHallTime => FormatVerticalHallTime();

        public string HorizontalHallTime => FormatHorizontalHallTime();

        public string LotsAvailable => FormatAvailableLots();

        public DateTime StartTime
        {
            get => Sale.SaleDate;
            set
            {
                Sale.SaleDate = value;
                RaisePropertyChanged(nameof(HorizontalHallTime));
            }
        }

        public string Url { get; }

        public string HighlightedHallTimeText => FormatCurrentLot();

        public bool ShouldDisplayMultiVendorInfo { get; private set; }


        public bool IsSaleStarted => Sale.SaleCatalogueSaleStatus == SaleCatalogueSaleStatus.Started;
        public bool HasHallAssigned => !string.IsNullOrEmpty(Sale.HallName);

        public bool ShouldDisplayVendorList
        {
            get => _shouldDisplayVendorList;
            set => Set(ref _shouldDisplayVendorList, value);
        }

        public RelayCommand NavigateToVehicleResultsCommand { get; private set; }

        public RelayCommand EnterSaleCommand { get; private set; }

        public RelayCommand ExpandVendorsCommand { get; private set; }
        
        public bool ShouldDisplayEnterSaleButton
        {
            get => _shouldDisplayEnterSaleButton;
            set => Set(ref _shouldDisplayEnterSaleButton, value);
        }

        public string EnterSaleButtonTitle => Resx.AppResources.EnterSale;

        public string MultiVendorListTitle => Resx.AppResources.MultiVendorMessage;

        public string NoStartTime => Resx.AppResources.AuctionCentreSaleNoStartTime;

        /// <summary>
        /// Writes through to Sale and announces LotsAvailable, the formatted text built from this
        /// count.
        /// </summary>
        public int LotsCount
        {
            get => Sale.LotsAvailable;
            set
            {
                Sale.LotsAvailable = value;
                RaisePropertyChanged(nameof(LotsAvailable));
            }
        }

        /// <summary>
        /// The current lot feeds all three lot-dependent strings, so each of them is announced.
        /// </summary>
        public string CurrentLot
        {
            get => Sale.CurrentLot;
            set
            {
                Sale.CurrentLot = value;
                RaisePropertyChanged(nameof(HorizontalHallTime));
                RaisePropertyChanged(nameof(VerticalHallTime));
                RaisePropertyChanged(nameof(HighlightedHallTimeText));
            }
        }

        /// <summary>
        /// Writes the raw status string on Sale; IsSaleStarted reads SaleCatalogueSaleStatus
        /// instead.
        /// </summary>
        public string SaleStatus
        {
            get => Sale.SaleCatalogueSaleStatusRaw;
            set
            {
                Sale.SaleCatalogueSaleStatusRaw = value;
                RaisePropertyChanged(nameof(HorizontalHallTime));
            }
        }

        internal Sale Sale { get; }

        /// <summary>
        /// Null once the listener has been collected, which turns every forwarded request into a
        /// no-op through the null-conditional calls.
        /// </summary>
        private IAuctionCentreSaleCellViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out IAuctionCentreSaleCellViewModelListener listener);
                return listener;
            }
        }

        /// <summary>
        /// Callback from a vendor cell. The cell argument is ignored and this cell is forwarded
        /// with the chosen vendor, so the listener receives both the sale and the vendor.
        /// </summary>
        public void OnNavigateToVehicleResults(AuctionCentreSaleCellViewModel cell, VendorViewModel vendorViewModel)
        {
            Listener?.OnNavigateToVehicleResults(this, vendorViewModel);
        }

        /// <summary>
        /// Returns the NoStartTime text when HasTimeInformation reports false for SaleDate.
        /// Otherwise it formats the sale time and places it into the AuctionCentreSaleStart
        /// template.
        /// </summary>
        private string FormatHour()
        {
            DateTime date = Sale.SaleDate;

            if (!date.HasTimeInformation())
            {
                return NoStartTime;
            }

            string hour = VehicleInformationFormatter.FormatSaleTime(date);

            return string.Format(Resx.AppResources.AuctionCentreSaleStart, hour);
        }

        /// <summary>
        /// A started sale shows the current lot instead of a start time. When a hall name is
        /// present, it goes on its own line above that text; for example, hall "H1" gives "H1\n"
        /// followed by the lot or time text.
        /// </summary>
        private string FormatVerticalHallTime()
        {
            string hourText = IsSaleStarted ? FormatCurrentLot() : FormatHour();

            if (!HasHallAssigned)
            {
                return hourText;
            }

            return Sale.HallName + "\n" + hourText;
        }

        /// <summary>
        /// Makes the same choice as the vertical form but joins the parts on one line with " - ".
        /// Without a hall name, only the lot or time text is returned.
        /// </summary>
        private string FormatHorizontalHallTime()
        {
            string hourText = IsSaleStarted ? FormatCurrentLot() : FormatHour();

            if (!HasHallAssigned)
            {
                return hourText;
            }

            return Sale.HallName + " - " + hourText;
        }

        private string FormatCurrentLot()
        {
            return string.Format(Resx.AppResources.AuctionCentreSaleCurrentLot, Sale.CurrentLot);
        }

        /// <summary>
        /// A started sale shows the remaining count. Otherwise, exactly one lot picks the singular
        /// text and every other count, 0 included, picks the plural. Counts use the n0 format, so
        /// 1500 becomes "1,500" under an English culture.
        /// </summary>
        private string FormatAvailableLots()
        {
            if (IsSaleStarted)
            {
                return string.Format(
                        Resx.AppResources.CataloguesNumberOfVehiclesRemaining,
                        $"{Sale.LotsAvailable:n0}");
            }
            else if (Sale.LotsAvailable == 1)
            {
                return string.Format(Resx.AppResources.CataloguesNumberOfVehiclesSingular, 1);
            }

            return string.Format(
                        Resx.AppResources.CataloguesNumberOfVehiclesPlural,
                        $"{Sale.LotsAvailable:n0}");
        }

        private void NavigateToVehicleResults()
        {
            Listener?.OnNavigateToVehicleResults(this);
        }

        private void EnterSale()
        {
            Listener?.OnEnterSale(this);
        }

        /// <summary>
        /// Toggles first, then logs, then animates, so both the log and the animation match the new
        /// flag. With no live layout, only the flag and the log change.
        /// </summary>
        private void ExpandVendorList()
        {
            ShouldDisplayVendorList = !ShouldDisplayVendorList;
            LogVendorListExpandedState();
            if (ShouldDisplayVendorList)
            {
                ExpandableLayout?.ExpandAnimated();
            }
            else
            {
                ExpandableLayout?.CollapseAnimated();
            }
        }

        /// <summary>
        /// Vendor cells are built only when there is more than one vendor; a null list or a single
        /// vendor leaves Vendors empty and ShouldDisplayMultiVendorInfo false. This cell implements
        /// the vendor listener interface and is passed to each VendorViewModel, so vendor taps come
        /// back through OnNavigateToVehicleResults.
        /// </summary>
        private void MapVendors()
        {
            if (Sale.Vendors?.Count > 1)
            {
                ShouldDisplayMultiVendorInfo = true;
                var vendors = Sale.Vendors.Select(vendor => new VendorViewModel(this, vendor, this));
                Vendors.Reset(vendors);
            }
        }
    }
}
