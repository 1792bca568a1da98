/*
 * Persists one device registration under a fixed settings key through the generic settings
 * repository, and reports whether a stored registration carries an id.
 */
using Plugin.Settings.Abstractions;

namespace RenleMex.BuyerApp.Core.Persistence
{
    public class DeviceRegistration
    {
        public string Id { get; set; }
    }

    public class DeviceRegistrationRepository : IDeviceRegistrationRepository
    {
        private readonly AppSettingsRepository<DeviceRegistration> _deviceInformationRepository;

        public DeviceRegistrationRepository(ISettings appSettings)
        {
            _deviceInformationRepository = new AppSettingsRepository<DeviceRegistration>(appSettings, DictionaryKey);
        }

        private static string DictionaryKey => "RenleMex.BuyerApp.DeviceRegistration";

        public DeviceRegistration DeviceRegistration {
            get { return _deviceInformationRepository.Value; }
            // Assigning null removes the stored entry instead of saving an empty record.
            set { _deviceInformationRepository.Value = value; }
        }

        /// <summary>
        /// False when nothing is stored or the stored Id is null or empty.
        /// </summary>
        public bool HasRegisteredDevice { get { return !string.IsNullOrEmpty(_deviceInformationRepository.Value?.Id); } }
    }
}
