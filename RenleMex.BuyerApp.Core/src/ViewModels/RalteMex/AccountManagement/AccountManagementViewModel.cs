/*
 * Holds the account management screen's entries, built once in the constructor as a single
 * delete-account row whose action forwards to whatever navigation service the view assigns later.
 */
using RenleMex.BuyerApp.Core.Collections;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement
{
    public class AccountManagementViewModel : ObservableObject
    {
        public AccountManagementViewModel()
        {
            Entries = new SmartObservableCollection<AccountManagementEntryViewModel>
            {
                AccountManagementEntryViewModel.DeleteAccount(NavigateToDeleteAccount)
            };
        }

        public INavigationService NavigationService { get; set; }
        public SmartObservableCollection<AccountManagementEntryViewModel> Entries { get; }

        /// <summary>
        /// Does nothing while NavigationService is unset, so a tap before the view wires it is
        /// silently dropped.
        /// </summary>
        private void NavigateToDeleteAccount()
        {
            NavigationService?.NavigateToDeleteAccount();
        }

        public interface INavigationService
        {
            void NavigateToDeleteAccount();
        }
    }
}
