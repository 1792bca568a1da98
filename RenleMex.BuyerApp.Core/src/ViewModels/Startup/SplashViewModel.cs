/*
 * Decides where the app goes after the splash screen. It may first set up A/B testing and refresh
 * missing user details for a logged-in user, then navigates home or to log-in through the
 * navigation service, if one is set.
 */
using System;
using RenleMex.BuyerApp.Core.DeepLink;
using RenleMex.BuyerApp.Core.Services;

namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    public class SplashViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private IUserService _userService;
        private ITargetService _targetService;

        public SplashViewModel(IUserService userService, ITargetService targetService)
        {
            _userService = userService;
            _targetService = targetService;
        }

        public INavigationService NavigationService { get; set; }

        public DeepLinkHandler DeepLinkHandler { get; set; }

        public interface INavigationService
        {
            void NavigateHome();

            void NavigateToLogIn();
        }

        /// <summary>
        /// Declared async void, so the view cannot await it. Navigation happens only after the A/B
        /// testing setup finishes or is cancelled; a cancelled setup is ignored and startup
        /// continues.
        /// </summary>
        public async void ViewDidAppear(bool trackingAllowed = true)
        {
            if (trackingAllowed)
            {
                try
                {
                    await _targetService.InitializeABTesting();
                }
                catch (OperationCanceledException)
                {
                    // Do nothing
                }
            }

            if (_userService.IsUserLoggedIn)
            {
                // An empty UserName or an empty SsoId triggers a refresh. Any exception from the
                // refresh is swallowed, so a logged-in user still reaches home.
                if (string.IsNullOrEmpty(_userService.User.UserName) ||
                    string.IsNullOrEmpty(_userService.User.SsoId))
                {
                    try
                    {
                        _userService.UpdateUserInfoWithUserNameAndCompanyName();
                    }
                    catch
                    {
                    }
                }

                NavigationService?.NavigateHome();
            }
            else
            {
                NavigationService?.NavigateToLogIn();
            }
        }

    }
}
