/*
 * Performs OAuth login and user-info lookups on top of separate discovery, token and user-info
 * clients. Both operations first obtain the discovery document to learn which endpoint to call; it
 * is fetched once and kept in _discoveryResponse. Any error in a response is then turned into an
 * exception. Login checks for rejected credentials before the generic error, so callers can tell
 * bad credentials apart from other failures.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthClient: IOAuthClient
    {
        private readonly IOAuthDiscoveryClient _discoveryClient;
        
        private readonly IOAuthTokenClient _tokenClient;

        private readonly IOAuthUserInfoClient _userInfoClient;

        /// <summary>
        /// Set only after a discovery response passes validation, so a failed discovery is
        /// attempted again on the next call.
        /// </summary>
        private OAuthDiscoveryResponse _discoveryResponse;
        
        public OAuthClient(IOAuthDiscoveryClient discoveryClient, IOAuthTokenClient tokenClient, IOAuthUserInfoClient userInfoClient)
        {
            _discoveryClient = discoveryClient;
            _tokenClient = tokenClient;
            _userInfoClient = userInfoClient;
        }
        
        public async Task<OAuthTokenResponse> LoginAsync(string username, string password, string scope)
        {
            var discoveryResponse = await GetDiscoveryResponseAsync();
            
            var tokenResponse = await _tokenClient.GetTokenAsync(discoveryResponse.TokenEndpoint, username, password, scope);
            
            ValidateTokenResponse(tokenResponse);
            
            return tokenResponse;
        }

        public async Task<OAuthUserInfoResponse> GetUserInfoAsync(string accessToken)
        {
            var discoveryResponse = await GetDiscoveryResponseAsync();
            
            var userInfoResponse = await _userInfoClient.GetUserAsync(discoveryResponse.UserInfoEndpoint, accessToken);
            
            ValidateUserInfoResponse(userInfoResponse);
            
            return userInfoResponse;
        }

        private async Task<OAuthDiscoveryResponse> GetDiscoveryResponseAsync()
        {
            if (_discoveryResponse == null)
            {
                var discoveryResponse = await _discoveryClient.GetDiscoveryAsync();

                ValidateDiscoveryResponse(discoveryResponse);

                _discoveryResponse = discoveryResponse;
            }

            return _discoveryResponse;
        }

        private void ValidateDiscoveryResponse(OAuthDiscoveryResponse discoveryResponse)
        {
            if (discoveryResponse.IsError)
            {
                // StatusCode is null when no HTTP response arrived, and OAuthException reports
                // that as a connectivity issue.
                throw new OAuthException(discoveryResponse.Error, discoveryResponse.Exception, discoveryResponse.StatusCode);
            }
        }

        private void ValidateTokenResponse(OAuthTokenResponse tokenResponse)
        {
            // Checked first because an invalid-credentials response also has IsError set, so this
            // order decides which exception type is thrown.
            if (tokenResponse.IsInvalidCredentialsError)
            {
                throw new InvalidCredentialsException(tokenResponse.Error, tokenResponse.Exception, tokenResponse.StatusCode.Value);
            }
            
            if (tokenResponse.IsError)
            {
                throw new OAuthException(tokenResponse.Error, tokenResponse.Exception, tokenResponse.StatusCode);
            }
        }

        private void ValidateUserInfoResponse(OAuthUserInfoResponse userInfoResponse)
        {
            if (userInfoResponse.IsError)
            {
                throw new OAuthException(userInfoResponse.Error, userInfoResponse.Exception, userInfoResponse.StatusCode);
            }
        }
    }
}
