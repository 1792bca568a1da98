/*
 * Requests the live online user's info through the API client and returns the deserialized user.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public class LiveOnlineUserService : ILiveOnlineUserService
    {
        private readonly IApiClient _apiClient;

        public LiveOnlineUserService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        /// <summary>
        /// The token is optional and is handed to LiveOnlineUserRequest as null when omitted. The
        /// cancellation token reaches ExecuteAsync unchanged.
        /// </summary>
        public async Task<LiveOnlineUser> FetchUserInfoAsync(OAuthToken authorizationToken = null, CancellationToken cancellationToken = default)
        {
            var userInfoResponse =
                await _apiClient
                    .ExecuteAsync(new LiveOnlineUserRequest(authorizationToken), cancellationToken)
                    .ConfigureAwait(false);
            
            return userInfoResponse.DeserializedResponse;
        }
    }
}
