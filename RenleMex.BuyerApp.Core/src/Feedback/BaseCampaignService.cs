/*
 * Gates feedback-campaign evaluation behind a one-time platform initialization that subclasses
 * supply. Callers first inject configuration, device info, user repository and app version through
 * the setters. The first EvaluateCampaign or EvaluateStaticFeedbackCampaign call then runs
 * PlatformInitialize and, on success, pushes the user's email, app version, environment, OS and
 * device type as custom properties. Once initialization has succeeded, later calls skip it, and
 * EvaluateCampaign runs its property update and evaluation under an async lock.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Device;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Persistence;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace RenleMex.BuyerApp.Core.Feedback
{
    /// <summary>
    /// Dependencies arrive through setters rather than a constructor, and both Evaluate methods
    /// return void, so callers can neither await them nor observe their failures.
    /// </summary>
    public interface ICampaignService
    {
        void SetAppConfiguration(IAppConfiguration appConfiguration);

        void SetDeviceInfo(IDeviceInfoService deviceInfoService);

        void SetUserRepository(IUserRepository userRepository);

        void SetCurrentAppVersion(ICurrentAppVersion currentAppVersion);

        Task<bool> PlatformInitialize(string brandId, string projectId);

        void EvaluateCampaign(string lastAdobeAction);

        void EvaluateStaticFeedbackCampaign();

        void SetCustomProperty(string key, string value);
    }

    public abstract class BaseCampaignService : ICampaignService
    {
        private IAppConfiguration _appConfiguration;
        private IDeviceInfoService _deviceInfoService;
        private IUserRepository _userRepository;
        private ICurrentAppVersion _currentAppVersion;

        /// <summary>
        /// Starts out holding only FeedbackFormInterceptId; subclasses can read the list and add to
        /// it.
        /// </summary>
        protected List<string> NonCampaignKeys { get; } = new List<string> { FeedbackFormInterceptId }.ToList();
        protected const string FeedbackFormInterceptId = "YOUR_FEEDBACK_INTERCEPT_ID";
        private const string ProjectId = "YOUR_PROJECT_ID";
        private const string BrandId = "YOUR_BRAND_ID";
        private const string EnvironmentKey = "Environment";
        private const string LastAdobeActionKey = "LastAdobeAction";
        private const string EmailActionKey = "Email";
        private const string OperatingSystemActionKey = "OS";
        private const string AppVersionActionKey = "AppVersion";
        private const string DeviceTypeActionKey = "DeviceType";
        /// <summary>
        /// Makes each EvaluateCampaign body finish its LastAdobeAction property and evaluation
        /// before the next call's property overwrites that value.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();
        /// <summary>
        /// Only a successful PlatformInitialize sets this; while it is false, every evaluation call
        /// tries to initialize again.
        /// </summary>
        private bool _initialized;

        protected BaseCampaignService()
        {
        }

        public void SetAppConfiguration(IAppConfiguration appConfiguration)
        {
            _appConfiguration = appConfiguration;
        }

        public void SetDeviceInfo(IDeviceInfoService deviceInfoService)
        {
            _deviceInfoService = deviceInfoService;
        }

        public void SetUserRepository(IUserRepository userRepository)
        {
            _userRepository = userRepository;
        }

        public void SetCurrentAppVersion(ICurrentAppVersion currentAppVersion)
        {
            _currentAppVersion = currentAppVersion;
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first incomplete await, and its
        /// exceptions never reach the caller. Initialization runs before the lock is taken, and if
        /// initialization fails nothing is evaluated.
        /// </summary>
        public async void EvaluateCampaign(string lastAdobeAction)
        {
            if (await InitializeIfNeeded())
            {
                using (await _lock.LockAsync())
                {
                    SetCustomProperty(LastAdobeActionKey, lastAdobeAction);
                    await EvaluateCampaignImplementation();
                }
            }
        }

        /// <summary>
        /// Needs the same initialization as EvaluateCampaign, but does not take _lock and sets no
        /// LastAdobeAction property.
        /// </summary>
        public async void EvaluateStaticFeedbackCampaign()
        {
            if (await InitializeIfNeeded())
            {
                EvaluateStaticFeedbackCampaignImplementation();
            }
        }

        /// <summary>
        /// All four setters must have run before this first succeeds, because the dependency fields
        /// are dereferenced as soon as PlatformInitialize returns true.
        /// </summary>
        private async Task<bool> InitializeIfNeeded()
        {
            if (_initialized)
            {
                return true;
            }

            _initialized = await PlatformInitialize(BrandId, ProjectId);
            if (_initialized)
            {
                // Email is sent only when a user is loaded and has a login email; the other four
                // properties are always sent after a successful initialization.
                if (_userRepository.User?.LoginEmail != null)
                {
                    SetCustomProperty(EmailActionKey, _userRepository.User.LoginEmail);
                }
                SetCustomProperty(AppVersionActionKey, _currentAppVersion.Version);
                SetCustomProperty(EnvironmentKey, _appConfiguration.Environment);
                SetCustomProperty(OperatingSystemActionKey, _deviceInfoService.OperatingSystem);
                SetCustomProperty(DeviceTypeActionKey, _deviceInfoService.DeviceType);
            }

            return _initialized;
        }

        #region Abstract Methods

        public abstract Task<bool> PlatformInitialize(string brandId, string projectId);

        public abstract void SetCustomProperty(string key, string value);

        public abstract Task EvaluateCampaignImplementation();

        public abstract void EvaluateStaticFeedbackCampaignImplementation();

        #endregion
    }
}
