/*
 * Builds the guide-pricing screen from a navigation input and logs a screen-view analytics event.
 * Assigning Input rebuilds PricesList, which holds a single grouped section of CAP prices. That
 * section always contains five rows, in the fixed order new, retail, clean, average and below
 * average. Description and ViewWillAppear read Input, so it must be assigned before either one is
 * used.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehiclePricesViewModel : ViewModelBase
    {
        private const string ScreenName = "Vehicle_prices";
        private const string Dash = "-";

        private readonly IAnalyticsLogger _analyticsLogger;
        private VehiclePricesViewInput _input;

        /// <summary>
        /// Each element is one titled group of price rows, and the list is bound directly to a
        /// grouped list view.
        /// </summary>
        public ObservableCollection<ObservableGroupCollection<PriceGroupCellViewModel, PriceCellViewModel>>
            PricesList { get; } =
            new ObservableCollection<ObservableGroupCollection<PriceGroupCellViewModel, PriceCellViewModel>>();

        public VehiclePricesViewModel(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        public VehiclePricesViewInput Input
        {
            get { return _input; }
            set
            {
                // Every assignment rebuilds the list, so assigning a new input replaces any
                // previously shown prices rather than appending to them.
                _input = value;
                CreatePricesList();
            }
        }

        public string Description => Input.VehicleDescription;

        public string Title => AppResources.GuidePricing;

        public string GuidePricingCAPDisclaimer => AppResources.GuidePricingCAPDisclaimer;

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private void LogViewWillAppear()
        {
            var viewParameters = new Dictionary<string, string>
            {
                { "lot-view-source", Input.AnalyticsLotSource }
            };
            _analyticsLogger.LogState(ScreenName, viewParameters);
        }

        private void CreatePricesList()
        {
            // Clearing first keeps the list at exactly one section after each rebuild.
            PricesList.Clear();
            PricesList.Add(CreateCapSection());
        }

        private ObservableGroupCollection<PriceGroupCellViewModel, PriceCellViewModel> CreateCapSection()
        {
            var capPrices = new ObservableGroupCollection<PriceGroupCellViewModel, PriceCellViewModel>(
                new PriceGroupCellViewModel
                {
                    GroupName = AppResources.CapPricesGroupName
                });
            capPrices.Add(CreatePriceRow(Input.CapNew));
            capPrices.Add(CreatePriceRow(Input.CapRetail));
            capPrices.Add(CreatePriceRow(Input.CapClean));
            capPrices.Add(CreatePriceRow(Input.CapAverage));
            capPrices.Add(CreatePriceRow(Input.CapBelowAverage));
            return capPrices;
        }

        /// <summary>
        /// Turns one labelled price item into a display row that carries the label, the value text,
        /// and the item's invariant key for accessibility.
        /// </summary>
        private PriceCellViewModel CreatePriceRow(VehicleDetailsItem price)
        {
            var priceWithValueOnRight = new PriceCellViewModel
            {
                PriceType = price.Label,
                PriceValue = string.IsNullOrEmpty(price?.Information) ? Dash : price.Information,
                PriceValueAccessibilityIdentifier = price.InvariantKey
            };
            return priceWithValueOnRight;
        }
    }
}
