/*
 * Starts an application version check as fire-and-forget, and holds a settable platform name.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface IVersionAcknowledgementService
{
	string PlatformName { get; set; }
	void CheckApplicationVersionThroughFireAndForget();
}
