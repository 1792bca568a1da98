using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core.Persistence
{
    /// <summary>
    /// A lazyloading repository for <see cref="User"/>. Any reads will go through <see cref="ISettings"/> to
    /// ensure any updates to settings by other instances of the repository will be this instance.
    /// </summary>
    public class AppSettingsUserRepository : IUserRepository
    {
        private AppSettingsRepository<User> _userRepository;

        public AppSettingsUserRepository(ISettings appSettings)
        {
            _userRepository = new AppSettingsRepository<User>(appSettings, UserRepositoryKey);
        }

        /// <summary>
        /// Changing this key leaves profiles saved under the old key unread.
        /// </summary>
        private static string UserRepositoryKey => "RenleMex.BuyerApp.User";

        public User User {
            get { return _userRepository.Value; }
            // Assigning null deletes the stored user.
            set { _userRepository.Value = value; }
        }
    }
}
