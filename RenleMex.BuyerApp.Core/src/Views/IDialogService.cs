/*
 * Shows a message with affirmative and negative buttons and returns a bool for the choice; the
 * affirmative one can be marked destructive.
 */
namespace RenleMex.BuyerApp.Core.Views;

public interface IDialogService
{
	Task<bool> ShowMessage(string title, string message, string affirmativeButtonText, string negativeButtonText, bool isDestructiveActionTheAffirmativeOne = false);
}
