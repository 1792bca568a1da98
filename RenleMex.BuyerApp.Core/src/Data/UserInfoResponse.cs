/*
 * Mutable holder combining an OAuthUserInfoResponse, a LiveOnlineUser and a CardColour string into
 * one result.
 */
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Core.Data
{
    public class UserInfoResponse
    {
        public OAuthUserInfoResponse OAuthUserInfoResponse { get; set; }
        public LiveOnlineUser LiveOnlineUser { get; set; }
        public string CardColour { get; set; }
    }
}
