/*
 * Describes one row of the account management list: a kind tag, a localized title and the action
 * to run when the row is picked, built by factory methods such as DeleteAccount.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement
{
    public class AccountManagementEntryViewModel : ObservableObject
    {
        public Type EntryType { get; private set; }
        public string EntryTitle { get; private set; }
        public Action OnSelected { get; internal set; }

        public static AccountManagementEntryViewModel DeleteAccount(Action onSelected)
        {
            return new AccountManagementEntryViewModel
            {
                EntryType = Type.DeleteAccount,
                EntryTitle = AppResources.AccountManagementDeleteAccount,
                OnSelected = onSelected
            };
        }

        /// <summary>
        /// This nested enum is named Type, so inside this class Type means this enum rather than
        /// System.Type, including in the EntryType property.
        /// </summary>
        public enum Type
        {
            DeleteAccount
        }
    }
}
