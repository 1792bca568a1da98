/*
 * Drives an eight-page onboarding carousel. The view reports which page is showing through
 * CurrentlyVisiblePage, which enables Skip on every page but the last and Confirmation only on the
 * last, and logs each page change as an analytics state. ViewWillAppear marks onboarding as seen
 * on the user service and logs the starting page. Both buttons log an action carrying the current
 * page's analytics state, then ask the navigation service, if one is set, to dismiss the screen.
 */
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    public class OnboardingViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Action names for the two ways of leaving onboarding; their parameters come from
        /// CreateAnalyticsDictionary.
        /// </summary>
        private const string SkipActionName = "onboarding_skip";
        private const string CompleteActionName = "onboarding_complete";
        /// <summary>
        /// Declaration order here differs from the order in which pages are shown; the constructor
        /// sets that order.
        /// </summary>
        public enum OnboardingImage
        {
            Notifications,
            Provisionals,
            ProxyBids,
            UpNext,
            BuyAndBidNow,
            Deliveries,
            Claims,
            HpiSpecCheck,
        }

        /// <summary>
        /// Content of one page. AnalyticsState is the name logged when the page becomes visible,
        /// and it is attached to the skip and complete actions.
        /// </summary>
        public class OnboardingPage
        {
            public OnboardingPage(
                OnboardingImage image,
                string title,
                string details,
                bool isNew,
                string analyticsState)
            {
                Image = image;
                Title = title;
                Details = details;
                AnalyticsState = analyticsState;
                IsNew = isNew;
            }

            public OnboardingImage Image { get; }

            public string NewLabelText => Resx.AppResources.OnboardingNewLabel;

            public string Title { get; }

            public string Details { get; }

            public bool IsNew { get; }

            internal string AnalyticsState { get; }
        }

        public interface INavigationService
        {
            void Dismiss();
        }

        private IUserService _userService;
        private IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Index into Pages of the page the view is showing; it starts at 0.
        /// </summary>
        private int _currentlyVisiblePage;

        /// <summary>
        /// Reads CurrentPage, so it throws if CurrentlyVisiblePage falls outside 0 to Pages.Count -
        /// 1.
        /// </summary>
        private void LogCurrentlyVisiblePage()
        {
            _analyticsLogger.LogState(CurrentPage.AnalyticsState);
        }

        private void LogSkipPressed()
        {
            _analyticsLogger.LogAction(SkipActionName, CreateAnalyticsDictionary());
        }

        private void LogConfirmationPressed()
        {
            _analyticsLogger.LogAction(CompleteActionName, CreateAnalyticsDictionary());
        }

        /// <summary>
        /// Builds a single-entry parameter set; for example, on the first page it maps
        /// Current_state to onboarding_Notifications.
        /// </summary>
        private Dictionary<string, string> CreateAnalyticsDictionary()
        {
            return new Dictionary<string, string>
            {
                ["Current_state"] = CurrentPage.AnalyticsState
            };
        }

        public OnboardingViewModel(IUserService userService, IAnalyticsLogger analyticsLogger)
        {
            _userService = userService;
            _analyticsLogger = analyticsLogger;

            // Page order is fixed here. Only the first page is flagged as new, and every analytics
            // state string is distinct.
            Pages = new ObservableCollection<OnboardingPage>
            {
                new OnboardingPage(
                    OnboardingImage.Notifications,
                    Resx.AppResources.OnboardingNotificationsTitle,
                    Resx.AppResources.OnboardingNotificationsDetails,
                    true,
                    "onboarding_Notifications"),
                new OnboardingPage(
                    OnboardingImage.Provisionals,
                    Resx.AppResources.OnboardingProvisionalsTitle,
                    Resx.AppResources.OnboardingProvisionalsDetails,
                    false,
                    "onboarding_Provisionals"),
                new OnboardingPage(
                    OnboardingImage.ProxyBids,
                    Resx.AppResources.OnboardingProxyBidsTitle,
                    Resx.AppResources.OnboardingProxyBidsDetails,
                    false,
                    "onboarding_ProxyBids"),
                new OnboardingPage(
                    OnboardingImage.Claims,
                    Resx.AppResources.OnboardingClaimsTitle,
                    Resx.AppResources.OnboardingClaimsDetails,
                    false,
                    "onboarding_Claims"),
                new OnboardingPage(
                    OnboardingImage.HpiSpecCheck,
                    Resx.AppResources.OnboardingHpiTitle,
                    Resx.AppResources.OnboardingHpiDetails,
                    false,
                    "onboarding_HpiSpecCheck"),
                new OnboardingPage(
                    OnboardingImage.BuyAndBidNow,
                    Resx.AppResources.OnboardingBuyAndBidNowTitle,
                    Resx.AppResources.OnboardingBuyAndBidNowDetails,
                    false,
                    "onboarding_Buyandbidnow"),
                new OnboardingPage(
                    OnboardingImage.UpNext,
                    Resx.AppResources.OnboardingUpNextTitle,
                    Resx.AppResources.OnboardingUpNextDetails,
                    false,
                    "onboarding_Upnext"),
                new OnboardingPage(
                    OnboardingImage.Deliveries,
                    Resx.AppResources.OnboardingDeliveriesTitle,
                    Resx.AppResources.OnboardingDeliveriesDetails,
                    false,
                    "onboarding_Deliveries")
            };
            // With eight pages, IndexOfLastPage is 7, so Skip is enabled on indices 0 to 6 and
            // Confirmation only on 7. The lambdas are checked again each time
            // RaiseCanExecuteChanged fires.
            SkipCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                HandleSkipPressed,
                canExecute: () => CurrentlyVisiblePage != IndexOfLastPage );
            ConfirmationCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                HandleConfirmationPressed,
                canExecute: () => CurrentlyVisiblePage == IndexOfLastPage );
        }

        public string SkipButtonTitle => Resx.AppResources.OnboardingSkipButton;

        public string ConfirmationButtonTitle => Resx.AppResources.OnboardingConfirmationButton;

        public int CurrentlyVisiblePage
        {
            get => _currentlyVisiblePage;
            set
            {
                // Set returns true only when the value differs, so reporting the same page again
                // neither refreshes the commands nor logs a duplicate state.
                bool hasChanged = Set(ref _currentlyVisiblePage, value);

                if (hasChanged)
                {
                    // The canExecute lambdas depend on this index, so both commands must re-query
                    // after every change.
                    SkipCommand.RaiseCanExecuteChanged();
                    ConfirmationCommand.RaiseCanExecuteChanged();
                    LogCurrentlyVisiblePage();
                }
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand SkipCommand { get; }

        public GalaSoft.MvvmLight.Command.RelayCommand ConfirmationCommand { get; }

        public ObservableCollection<OnboardingPage> Pages { get; }

        public INavigationService NavigationService { get; set; }

        private int IndexOfLastPage => Pages.Count - 1;

        private OnboardingPage CurrentPage => Pages[CurrentlyVisiblePage];

        /// <summary>
        /// The seen flag is set when the screen appears rather than on dismissal, so it is set even
        /// if neither button is pressed. The log here covers the starting page, which the
        /// CurrentlyVisiblePage setter does not log while the index stays 0.
        /// </summary>
        public void ViewWillAppear()
        {
            _userService.HasSeenOnboardingScreen = true;
            LogCurrentlyVisiblePage();
        }

        /// <summary>
        /// Logs before dismissing, while CurrentPage still refers to the page the user left from.
        /// With no navigation service set, only the log happens.
        /// </summary>
        private void HandleSkipPressed()
        {
            LogSkipPressed();
            NavigationService?.Dismiss();
        }

        private void HandleConfirmationPressed()
        {
            LogConfirmationPressed();
            NavigationService?.Dismiss();
        }
    }
}
