/*
 * Contract for fetching the live-online user's information, with an optional OAuth session token
 * and a cancellation token.
 */
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface ILiveOnlineUserService
{
	Task<LiveOnlineUser> FetchUserInfoAsync(OAuthToken sessionToken = null, CancellationToken cancellationToken = default);
}
