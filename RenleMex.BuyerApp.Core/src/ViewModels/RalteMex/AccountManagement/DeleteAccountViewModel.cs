/*
 * Lets the user request deletion of their account. On appearing it loads the current deletion
 * status, and the request command asks for confirmation before calling the user service.
 * DeletionNotRequested drives the info text, the button text and whether the command can run, so
 * once deletion is requested the button is disabled. ViewState switches between loading, content
 * and error around each service call.
 */
using System;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.AccountManagement;

public partial class DeleteAccountViewModel : ObservableObject
{
	private readonly IUserService _userService;
	private readonly IDialogService _dialogService;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(Info))]
	[NotifyPropertyChangedFor(nameof(RequestDeletionButtonText))]
	[NotifyCanExecuteChangedFor(nameof(RequestDeletionCommand))]
	private bool _deletionNotRequested;
	
	public ViewState ViewState { get; } = new ViewState();

	public DeleteAccountViewModel(IUserService userService, IDialogService dialogService)
	{
		_userService = userService;
		_dialogService = dialogService;

		// Starts true, so the request command is enabled until the status load says otherwise.
		DeletionNotRequested = true;
	}
	
	/// <summary>
	/// Must be set before a deletion request can fail, because that error path calls it.
	/// </summary>
	public IMessageHandler MessageHandler { get; set; }
	public string Info => DeletionNotRequested ? AppResources.DeleteAccountInfoBeforeRequest : AppResources.DeleteAccountInfoAfterRequest;
	public string RequestDeletionButtonText => DeletionNotRequested ? AppResources.DeleteAccountButtonBeforeRequest : AppResources.DeleteAccountButtonAfterRequest;
	
	public string LoadingText => AppResources.LoadingHomeScreen;

	public void ViewWillAppear()
	{
		// Runs the generated command for OnGetAccountDeletionStatus without awaiting its result.
		GetAccountDeletionStatusCommand.Execute(null);
	}

	/// <summary>
	/// The toolkit generates RequestDeletionCommand from this method. NotifyCanExecuteChangedFor on
	/// the field re-evaluates it whenever DeletionNotRequested changes.
	/// </summary>
	[RelayCommand(CanExecute = nameof(DeletionNotRequested))]
	private async Task OnRequestDeletion()
	{
		var result = await _dialogService.ShowMessage(
			AppResources.DeleteAccountConfirmationTitle,
			null,
			AppResources.DeleteAccountConfirmationButtonTitle,
			AppResources.No,
			isDestructiveActionTheAffirmativeOne: true);

		if(result)
			RequestAccountDeletion();
	}

	[RelayCommand]
	private async Task OnGetAccountDeletionStatus()
	{
		ViewState.CurrentState = ViewState.State.Loading;

		try
		{
			var deletionState = await _userService.GetAccountDeletionStatus();
			DeletionNotRequested = !deletionState.DeletionRequested;
			ViewState.CurrentState = ViewState.State.Content;
		}
		catch
		{
			// A failed status load shows the error state and leaves DeletionNotRequested as it
			// was.
			ViewState.CurrentState = ViewState.State.Error;
		}
	}
	
	
	/// <summary>
	/// Called fire-and-forget after confirmation. A failure returns to content with an error
	/// message, not the error state, so DeletionNotRequested stays true and the user can retry.
	/// </summary>
	private async void RequestAccountDeletion()
	{
		ViewState.CurrentState = ViewState.State.Loading;

		try
		{
			await _userService.DeleteAccountAsync();
			DeletionNotRequested = false;
			ViewState.CurrentState = ViewState.State.Content;
		}
		catch
		{
			ViewState.CurrentState = ViewState.State.Content;
			MessageHandler.ShowError(AppResources.GenericErrorTitle);
		}
	}

	public interface IMessageHandler
	{
		void ShowError(string message);
	}

}
