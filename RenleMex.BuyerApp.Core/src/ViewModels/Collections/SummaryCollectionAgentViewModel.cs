/*
 * Exposes one collection agent's name, email and notes for display. It adds localized labels, a
 * collector line formatted with the name, and flags that hide the email or notes when they are
 * null or empty.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Collections;

using RenleMex.BuyerApp.Core.Resx;

public class SummaryCollectionAgentViewModel
{
    public string Name { get; set; }

    public string Email { get; set; }

    public string Notes { get; set; }

    public string EmailText => AppResources.EmailText;

    public string NotesText => AppResources.NotesText;

    public string ConfirmationCollectorText => string.Format(AppResources.CollectionSummaryMainCollector, Name);

    public bool ShouldDisplayConfirmationNotes => !string.IsNullOrEmpty(Notes);

    public bool ShouldDisplayConfirmationEmail => !string.IsNullOrEmpty(Email);
}
