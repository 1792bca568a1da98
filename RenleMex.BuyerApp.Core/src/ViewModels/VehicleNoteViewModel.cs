/*
 * Drives the screen for viewing and editing one vehicle's note. Input must be set before use: it
 * supplies the registration, sale, inventory and analytics values, and it seeds CurrentNote with
 * the saved note that later comparisons use. Save sends the edited text through
 * IVehicleNoteService and then dismisses. Cancel either dismisses directly or asks for
 * confirmation when the text differs. Both actions go through NavigationService, so nothing
 * happens if it is unset. A failed save offers a retry dialog, and a busy flag disables the save
 * command while a save is running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels;

public class VehicleNoteViewModel : ViewModelBase
{
    private const string ScreenState = "Note";
    private const string AddNoteAction = "Add_note";
    private const string EditNoteAction = "Edit_note";
    private const string DeleteNoteAction = "Delete_note";

    VehicleNoteViewInput _input;
    bool _saveInProgress;
    IVehicleNoteService _vehicleNoteService;
    IAnalyticsLogger _analyticsLogger;

    public VehicleNoteViewModel(
        IVehicleNoteService vehicleNoteService,
        IAnalyticsLogger analyticsLogger,
        IDialogService dialogService)
    {
        _vehicleNoteService = vehicleNoteService;
        _analyticsLogger = analyticsLogger;
        DialogService = dialogService;
        CancelCommand = new RelayCommand(Cancel);
        // The can-execute check blocks a second save while one is running; the SaveInProgress
        // setter raises CanExecuteChanged so bound controls refresh.
        SaveCommand = new RelayCommand(async () => await SaveAsync(), () => !SaveInProgress);
    }

    public INavigationService NavigationService { get; set; }
    public IDialogService DialogService { get; }
    public VehicleNoteViewInput Input
    {
        get => _input;
        set
        {
            _input = value;
            // Starts the editor with the saved note, so HasChanges stays false until the text is
            // edited; the assigned value must be non-null.
            CurrentNote = _input.Note;
        }
    }

    public int MaximumLength => AppConfiguration.Current.NotesMaximumLength;
    public string CancelButtonTitle => AppResources.Cancel;
    public string SaveButtonTitle => AppResources.Save;
    public string Title => AppResources.VehicleNoteTitle;
    public string Description => Input.VehicleDescription;
    public string Placeholder => AppResources.VehicleNotePlaceholder;
    public string CurrentNote { get; set; }
    public RelayCommand SaveCommand { get; }
    public RelayCommand CancelCommand { get; }
    bool SaveInProgress
    {
        get => _saveInProgress;
        set
        {
            Set(ref _saveInProgress, value);
            SaveCommand.RaiseCanExecuteChanged();
        }
    }

    public void ViewWillAppear()
    {
        LogViewWillAppear();
    }

    public async Task SaveAsync()
    {
        // When nothing has changed, no request is sent and the screen just closes.
        if (!HasChanges())
        {
            NavigationService?.Dismiss();
            return;
        }

        try
        {
            SaveInProgress = true;
            // The action is logged before the request, so it is recorded even when the save then
            // fails.
            LogNoteUpdate();
            await _vehicleNoteService.SetNoteAsync(Input.RegistrationNumber, Input.SaleCode, Input.InventoryId, CurrentNote);
            NavigationService?.Dismiss();
        }
        catch (RequestCanceledDueToNoReauthException)
        {
            // Suppress
        }
        catch (ApiException)
        {
            // The dialog is shown while SaveInProgress is still true, so the save command stays
            // disabled until the user answers.
            await HandleError();
        }
        finally
        {
            SaveInProgress = false;
        }
    }

    async Task HandleError()
    {
        var shouldRetry = await DialogService.ShowMessage(
            AppResources.ServiceUnavailableTitle,
            AppResources.ServiceUnavailableMessage,
            AppResources.Retry,
            AppResources.Cancel);

        if (shouldRetry)
        {
            // Retry re-enters SaveAsync from inside the outer catch. The inner call sets and
            // clears the busy flag itself, and the outer finally clears it again afterwards, so
            // repeated failures nest one call per retry.
            await SaveAsync();
        }
    }

    void Cancel()
    {
        if (HasChanges())
        {
            NavigationService?.PromptForCancelConfirmation(
                AppResources.VehicleNoteDismissConfirmationTitle,
                AppResources.VehicleNoteDismissConfirmationMessage,
                AppResources.VehicleNoteDismissConfirmationExitButtonTitle,
                AppResources.VehicleNoteDismissConfirmationKeepEditingButtonTitle);
        }
        else
        {
            NavigationService?.Dismiss();
        }
    }

    bool HasChanges()
    {
        // Null and empty count as equal: a null saved note with an empty edit is no change, but a
        // single space is a change.
        return (Input.Note ?? string.Empty) != (CurrentNote ?? string.Empty);
    }

    void LogViewWillAppear()
    {
        var parameters = new Dictionary<string, string> { { "lot-view-source", Input.AnalyticsLotSource } };
        _analyticsLogger.LogState(ScreenState, parameters);
    }

    void LogNoteUpdate()
    {
        var parameter = CreateNoteUpdateParameters();
        // Chooses the action name by comparing the saved and edited text: empty to "abc" logs
        // Add_note, "abc" to empty logs Delete_note, and "abc" to "abd" logs Edit_note.
        if (HasAddedNote())
        {
            _analyticsLogger.LogAction(AddNoteAction, parameter);
        }
        else if (HasDeletedNote())
        {
            _analyticsLogger.LogAction(DeleteNoteAction, parameter);
        }
        else
        {
            _analyticsLogger.LogAction(EditNoteAction, parameter);
        }
    }

    Dictionary<string, string> CreateNoteUpdateParameters()
    {
        return new Dictionary<string, string>
        {
            { "VRM", Input.RegistrationNumber },
            { "vehicle-type", Input.VehicleType },
            { "SaleCode", Input.SaleCode },
            { "LotNumber", Input.LotNumber },
            { "lot-view-source", Input.AnalyticsLotSource }
        };
    }

    bool HasAddedNote()
    {
        return string.IsNullOrEmpty(Input.Note) && !string.IsNullOrEmpty(CurrentNote);
    }

    bool HasDeletedNote()
    {
        return !string.IsNullOrEmpty(Input.Note) && string.IsNullOrEmpty(CurrentNote);
    }

    /// <summary>
    /// PromptForCancelConfirmation returns nothing to this class, so whatever follows the user's
    /// choice in that prompt happens in the implementer.
    /// </summary>
    public interface INavigationService
    {
        void Dismiss();
        void PromptForCancelConfirmation(string title, string message, string exitButtonTitle, string keepEditingButtonTitle);
    }
}
