/*
 * Backs the HPI spec check details screen. Assigning Input fills OptionsList from its spec check
 * options, and the label properties read either resource strings or Input values formatted as
 * money. When the view appears and when the ratings button is tapped, an analytics event is logged
 * with one parameter dictionary built from Input. Input must be assigned before any Input-based
 * property is read, before ViewWillAppear and before the button is tapped, because all of these
 * dereference it. HpiInput is the plain data carrier the screen is built from.
 */
using System.Collections.Generic;
using System.Globalization;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleHpiSpecDetailsViewModel : ViewModelBase
    {
        private IAppConfiguration _appConfiguration;
        private IAnalyticsLogger _analyticsLogger;
        private HpiInput _input;

        private const string HpiRatingsTappedActionName = "hpi_calc_modal_opened";
        /// <summary>
        /// Added as the CID query value on the terms-and-conditions link.
        /// </summary>
        private const string TermsConditionsCampaignIdValue = "bap|obrovio|buyer-app|legal||lot_details:hpi_spec_check|hpi-terms-conditions";
        
        public interface INavigationService
        {
            void NavigateToHpiRatings();
        }

        /// <summary>
        /// Prefixes the caller's analytics state. For example, an AnalyticsStateName of
        /// "lot_details" gives "lot_details:hpi_spec_check".
        /// </summary>
        private string ScreenName => _input.AnalyticsStateName + ":hpi_spec_check";

        /// <summary>
        /// Each Input assignment appends to this list without clearing it first.
        /// </summary>
        public List<HpiOptionCellViewModel> OptionsList { get; } = new List<HpiOptionCellViewModel>();
        
        public VehicleHpiSpecDetailsViewModel (IAppConfiguration appConfiguration, IAnalyticsLogger analyticsLogger)
        {
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            
            HpiRatingsButtonTappedCommand = new RelayCommand(OnRatingsButtonTapped);
        }
        
        public HpiInput Input
        {
            get => _input;
            // Building the option cells is tied to assignment, so options appear only for values
            // set through this property. Assigning null throws when CreateOptionsList reads
            // SpecCheckOptions.
            set { _input = value; CreateOptionsList(); }
        }
        
        public INavigationService NavigationService { get; set; }

       #region Hpi labels

        public string HpiDetailsTitle => AppResources.HpiSpecCheckDetailsTitle;

        public string HpiDetailsHeaderInfo => AppResources.HpiSpecCheckDetailsHeaderInfo;
        
        /// <summary>
        /// One decimal place with invariant culture, so 4.27 shows as "4.3" and 3 as "3.0" in any
        /// device locale. The same string goes into analytics.
        /// </summary>
        public string HpiRatingValue => Input.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture);

        public string HpiRatingsButtonTitle => AppResources.HpiSpecCheckRatingsButtonTitle;
        
        public string HpiDetailsVehicleBasePriceLabel => AppResources.HpiSpecCheckVehicleBasePriceLabel;
        
        public string HpiDetailsVehicleBasePrice => MoneyAmountFormatter.FormatMoneyAmount(Input.VehiclePriceWithVat);

        public string HpiDetailsVehicleOptionalEquipmentPrice => MoneyAmountFormatter.FormatMoneyAmount(Input.OptionsPrice);

        public string HpiDetailsVehicleTotalPrice => MoneyAmountFormatter.FormatMoneyAmount(Input.TotalPrice);

        public string HpiDetailsVatIncludedLabel => AppResources.HpiSpecCheckVATIncludedLabel;
        
        public string HpiDetailsOptionalEquipmentLabel => AppResources.HpiSpecCheckOptionalEquipmentLabel;

        public string HpiDetailsTotalPriceLabel => AppResources.HpiSpecCheckTotalPriceLabel;
        
        public string HpiDetailsFooterInfo => AppResources.HpiSpecCheckDetailsFooterInfo;

        public string HpiDetailsTermsAndConditionsLinkPlaceholder => AppResources.HpiSpecCheckDetailsTCLinkPlaceholder;
        
        /// <summary>
        /// Takes the configured link, adds the campaign id as the CID query parameter, and passes
        /// the result through UriEncode.
        /// </summary>
        public string HpiDetailsTermsAndConditionsLinkUrl => _appConfiguration.HpiTermsAndConditionsLink.UriAddQuery("CID", TermsConditionsCampaignIdValue).UriEncode();
        #endregion

        public RelayCommand HpiRatingsButtonTappedCommand { get; }
        
        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }
        
        /// <summary>
        /// A null options list adds nothing. Otherwise each option becomes one cell holding its
        /// short description and its price formatted as money.
        /// </summary>
        private void CreateOptionsList()
        {
            if (Input.SpecCheckOptions != null)
            {
                foreach (var option in Input.SpecCheckOptions)
                {
                    OptionsList.Add(new HpiOptionCellViewModel
                    {
                        OptionDescription = option.ShortDescription,
                        OptionPrice = MoneyAmountFormatter.FormatMoneyAmount(option.OptionPrice)
                    });
                }
            }
        }

        /// <summary>
        /// The action is logged even when NavigationService is null, in which case no navigation
        /// happens.
        /// </summary>
        private void OnRatingsButtonTapped()
        {
            LogHpiRatingsModalOpenedAction();
            NavigationService?.NavigateToHpiRatings();
        }

        #region Analytics

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenName, CreateVehicleHpiSpecParameters());
        }

        private void LogHpiRatingsModalOpenedAction()
        {
            _analyticsLogger.LogAction(HpiRatingsTappedActionName, CreateVehicleHpiSpecParameters());
        }

        /// <summary>
        /// Keys come from the vehicle details constants so both screens report under the same
        /// names. Prices use "0.00" with invariant culture, so 12345.5 is sent as "12345.50".
        /// String fields of Input go in as they are, including null values.
        /// </summary>
        private Dictionary<string, string> CreateVehicleHpiSpecParameters()
        {
            return new Dictionary<string, string>
            {
                {VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.Vrm, Input.RegistrationNumber},
                {VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.VehicleType, Input.VehicleType},
                {VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.HpiSpecRating, HpiRatingValue},
                {
                    VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.HpiVehicleBasePrice,
                    Input.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture)
                },
                {
                    VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.HpiOptionalEquipmentPrice,
                    Input.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture)
                },
                {
                    VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.HpiTotalVehiclePrice,
                    Input.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture)
                },
                {VehicleDetailsViewModel.VehicleDetailsAnalyticsConstants.Parameters.LotViewSource, Input.AnalyticsLotSource}
            };
        }

        #endregion
    }

    /// <summary>
    /// Filled by the vehicle details screen and handed to NavigateToSpecCheck. The price values are
    /// formatted as given, with no currency scaling on this screen.
    /// </summary>
    public class HpiInput
    {
       // Used to build the HPI Spec Check details screen, navigation and analytics
       public List<SpecCheckOption> SpecCheckOptions { get; set; }
       /// <summary>
       /// Shown and logged with one decimal place through HpiRatingValue.
       /// </summary>
       public decimal OptionsRating { get; set; }
       public decimal OptionsPrice { get; set; }
       public decimal VehiclePriceExVat { get; set; } = 0;
       public decimal VehiclePriceWithVat { get; set; }
       public decimal TotalPrice { get; set; }
       public string RegistrationNumber { get; set; }
       public string VehicleType { get; set; }
       public string AnalyticsStateName { get; set; }
       public string AnalyticsLotSource { get; set; }
    }
}
