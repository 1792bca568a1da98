/*
 * Supplies the texts for the screen shown when a login has the auction-view claim but no
 * trade-view claim, and logs that screen's analytics state when ViewWillAppear is called.
 */
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    public class NonTradeAccountViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private const string ScreenState = "NonTradeAccount";

        private IAnalyticsLogger _analyticsLogger;

        public NonTradeAccountViewModel(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        public string HeaderMessage => Resx.AppResources.NoTradeAccountHeaderMessage;

        public string DetailsMessage => Resx.AppResources.NoTradeAccountDetailsMessage;

        /// <summary>
        /// The call button title embeds the customer service number through the resource's format
        /// placeholder.
        /// </summary>
        public string CallButtonTitle => string.Format(Resx.AppResources.CallButtonTitle, Resx.AppResources.CustomerServicePhoneNumber);

        public string CustomerServicePhoneNumber => Resx.AppResources.CustomerServicePhoneNumber;

        /// <summary>
        /// The same number passed through PhoneNumberFormatter.RemoveFormattingCharacters, while
        /// CustomerServicePhoneNumber keeps the resource's formatted form.
        /// </summary>
        public string PlainCustomerServicePhoneNumber => PhoneNumberFormatter.RemoveFormattingCharacters(CustomerServicePhoneNumber);
        
        public string LoginWithADifferentAccountButtonTitle => Resx.AppResources.LoginWithADifferentAccountButtonTitle;

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState);
        }

    }
}
