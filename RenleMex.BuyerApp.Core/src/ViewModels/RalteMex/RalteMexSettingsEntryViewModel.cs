/*
 * Describes one row of the settings list: its kind, localised title and description, a new-badge
 * flag and the action run on selection. Each static factory fixes those values for one kind and
 * wires in the caller's callback. Kind, texts and flag have private setters, so only the factories
 * decide them.
 */
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public class RalteMexSettingsEntryViewModel
{
    public enum Type
    {
        Notifications,
        HelpAndSupport,
        AppTutorial,
        Feedback,
        AccountManagement,
        PaymentFees,
        UserSecurity,
        AppPreferences,
        Appearance
    }

    public Type EntryType { get; private set; }
    public string EntryTitle { get; private set; } 
    public string EntryInfo { get; private set; }
    /// <summary>
    /// IsNew decides whether the badge shows; every entry uses the same badge text from
    /// NewTagTitle.
    /// </summary>
    public bool IsNew { get; private set; }
    public string NewTagTitle => AppResources.OnboardingNewLabel;
    /// <summary>
    /// Settable within the assembly, so the callback can be replaced after construction.
    /// </summary>
    public Action OnSelected { get; internal set; }

    /// <summary>
    /// Notifications is the only factory here that marks its entry as new.
    /// </summary>
    public static RalteMexSettingsEntryViewModel Notifications(Action action) => new()
    {
        EntryType = Type.Notifications,
        EntryTitle = AppResources.RalteMexNotificationsTitle,
        EntryInfo = AppResources.RalteMexNotificationsInfo,
        IsNew = true,
        OnSelected = action
    };

    public static RalteMexSettingsEntryViewModel HelpAndSupport(Action action) => new()
    {
        EntryType = Type.HelpAndSupport,
        EntryTitle = AppResources.RalteMexHelpAndSupportTitle,
        EntryInfo = AppResources.RalteMexHelpAndSupportInfo,
        IsNew = false,
        OnSelected = action
    };

    public static RalteMexSettingsEntryViewModel AppTutorial(Action action) => new()
    {
        EntryType = Type.AppTutorial,
        EntryTitle = AppResources.RalteMexAppTutorialTitle,
        EntryInfo = AppResources.RalteMexAppTutorialInfo,
        IsNew = false,
        OnSelected = action
    };

    public static RalteMexSettingsEntryViewModel Feedback(Action action) => new()
    {
        EntryType = Type.Feedback,
        EntryTitle = AppResources.RalteMexFeedbackTitle,
        EntryInfo = AppResources.RalteMexFeedbackInfo,
        IsNew = false,
        OnSelected = action
    };

    public static RalteMexSettingsEntryViewModel AccountManagement(Action action) => new()
    {
        EntryType = Type.AccountManagement,
        EntryTitle = AppResources.RalteMexAccountManagementTitle,
        EntryInfo = AppResources.RalteMexAccountManagementInfo,
        IsNew = false,
        OnSelected = action
    };
}
