/*
 * Handles session expiry through an event-handler-shaped callback and exposes WeakLoggedOut and
 * WeakReauthenticated events.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface ISessionReauthenticationService
{
	event EventHandler<EventArgs> WeakLoggedOut;
	event EventHandler<EventArgs> WeakReauthenticated;

	void OnSessionExpired(object sender, EventArgs e);
}
