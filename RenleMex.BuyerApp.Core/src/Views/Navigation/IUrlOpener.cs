/*
 * Opens the given URL, passed as a string.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IUrlOpener
{
	void OpenUrl(string url);
}
