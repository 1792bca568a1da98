/*
 * Shows the version acknowledgement dialog described by the given input.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface IVersionAcknowledgementDialogService
{
	void ShowDialog(VersionAcknowledgementInput input);
}
