using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Persistence;

namespace RenleMex.BuyerApp.Core.Services;

public interface IUserService
{
	event EventHandler<EventArgs> LoggedOut;

	User User { get; }
	bool IsUserLoggedIn { get; }
	bool HasSeenOnboardingScreen { get; set; }
	bool SkippedBiometricEnrollment { get; set; }
	/// <summary>
	/// The number of lots before a tracked lot at which the up-next notification fires.
	/// </summary>
	int UpNextNotificationsLotsAway { get; set; }
	bool HasEnabledNotifications { get; set; }

	/// <summary>
	/// Login returns the user info; call MarkUserAsLoggedIn with it to store the session.
	/// </summary>
	Task<UserInfoResponse> LoginAsync(string username, string password);
	Task<ApiSummary> GetApiSummary(OAuthToken sessionToken = null, CancellationToken cancellationToken = default);
	void MarkUserAsLoggedIn(UserInfoResponse userInfoResponse);
	/// <summary>
	/// Replaces the stored session token with the given one.
	/// </summary>
	void UpdateSessionToken(OAuthToken sessionToken);
	void UpdateEmail(string email);
	void UpdateCardColour(string cardColour);
	/// <summary>
	/// A null userId means the current user's id is used.
	/// </summary>
	Task RegisterForNotificationsAsync(int? userId = null);
	void UpdateUserInfoWithUserNameAndCompanyName();
	/// <summary>
	/// Pass true when the session ended without the user asking (expired or disabled); the device
	/// registration and the biometric-skip flag are then kept.
	/// </summary>
	void LogOut(bool removeUpNextFreq);
	Task UnregisterDeviceAsync();
	Task DeleteAccountAsync();
	/// <summary>
	/// Reports the progress of an account deletion request.
	/// </summary>
	Task<AccountDeletionStatus> GetAccountDeletionStatus();
}
