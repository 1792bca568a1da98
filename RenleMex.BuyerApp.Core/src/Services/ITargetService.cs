/*
 * Contract for InitializeABTesting and a settable help-and-support icon type.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface ITargetService
{
	string HelpAndSupportIconType { get; set; }
	Task InitializeABTesting();
}
