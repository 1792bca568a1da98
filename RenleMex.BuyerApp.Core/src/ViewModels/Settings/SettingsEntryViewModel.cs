/*
 * Describes one row of the settings list: its text, whether it shows a disclosure indicator,
 * whether it is highlighted, and the action run when it is picked.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Settings
{
    public class SettingsEntryViewModel
    {
        public SettingsEntryViewModel(string text, bool hasDisclosure, bool isHighlighted, Action onSelected)
        {
            Text = text;
            HasDisclosure = hasDisclosure;
            IsHighlighted = isHighlighted;
            OnSelected = onSelected;
        }

        public string Text { get; }

        public bool HasDisclosure { get; }

        public bool IsHighlighted { get; }

        /// <summary>
        /// Settable, unlike the other members, so the action can be replaced after construction.
        /// </summary>
        public Action OnSelected { get; set; }

        /// <summary>
        /// The Onboarding and Feedback rows show a disclosure and no highlight. LogOut below flips
        /// both.
        /// </summary>
        public static SettingsEntryViewModel Onboarding(Action action)
        {
            return new SettingsEntryViewModel(AppResources.AppTutorial, true, false, action);
        }

        public static SettingsEntryViewModel Feedback(Action action)
        {
            return new SettingsEntryViewModel(AppResources.Feedback, true, false, action);
        }

        public static SettingsEntryViewModel LogOut(Action action)
        {
            return new SettingsEntryViewModel(AppResources.LogOut, false, true, action);
        }
    }
}
