using RenleMex.ApiClient.OAuth;

namespace RenleMex.BuyerApp.Api.Extensions
{
    public static class OAuthTokenExtensions
    {
        /// <summary>
        /// The token as an Authorization header value: its type, a space and its value, for example
        /// "Bearer eyJ...".
        /// </summary>
        public static string FormattedToken(this OAuthToken token) => $"{token.Type} {token.Value}";
    }
}
