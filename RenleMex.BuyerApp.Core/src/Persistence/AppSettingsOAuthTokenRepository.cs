using RenleMex.ApiClient.OAuth;
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core.Persistence
{
    /// <summary>
    /// A lazyloading repository for <see cref="OAuthToken"/>. Any reads will go through <see cref="ISettings"/> to
    /// ensure any updates to settings by other instances of the repository will be this instance.
    /// </summary>
    public class AppSettingsOAuthTokenRepository : IOAuthTokenRepository
    {
        /// <summary>
        /// Setting null removes the stored token instead of writing an empty value.
        /// </summary>
        private AppSettingsRepository<OAuthToken> _tokenRepository;

        public AppSettingsOAuthTokenRepository(ISettings appSettings)
        {
            _tokenRepository = new AppSettingsRepository<OAuthToken>(appSettings, TokenDictionaryKey);
        }

        /// <summary>
        /// Changing this key leaves tokens stored under the old key unread, so existing users would
        /// appear signed out.
        /// </summary>
        private static string TokenDictionaryKey => "RenleMex.BuyerApp.OAuthToken";

        public OAuthToken Token {
            get { return _tokenRepository.Value; }
            set { _tokenRepository.Value = value; }
        }

        public Task<OAuthToken> LoadTokenAsync() => Task.FromResult(Token);
    }
}
