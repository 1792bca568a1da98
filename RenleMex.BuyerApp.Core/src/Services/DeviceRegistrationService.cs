/*
 * Registers this device for push notifications and unregisters it. RegisterAsync gets a device
 * token, submits it with the platform and a single notification preference, and stores the
 * returned registration id in the repository. UnregisterAsync sends that stored id to remove the
 * registration and then clears it. Until a registration has been stored, UnregisterAsync does
 * nothing.
 */
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.NotificationsApi;
using RenleMex.BuyerApp.Api.Requests.NotificationsApi;
using RenleMex.BuyerApp.Core.Persistence;

namespace RenleMex.BuyerApp.Core.Services
{
    public class DeviceRegistrationService : IDeviceRegistrationService
    {
        private IApiClient _apiClient;

        private IDeviceRegistrationRepository _deviceInformationRepository;
        private INotificationDeviceTokenService _notificationDeviceTokenService;

        public DeviceRegistrationService(IApiClient apiClient, INotificationDeviceTokenService notificationDeviceTokenService, IDeviceRegistrationRepository deviceInformationRepository)
        {
            _apiClient = apiClient;
            _notificationDeviceTokenService = notificationDeviceTokenService;
            _deviceInformationRepository = deviceInformationRepository;
        }

        public async Task RegisterAsync(int upNextFrequencyOption)
        {
            // The token request must finish before the registration is built, because both the
            // token and the platform come from its result.
            var deviceNotificationData = await _notificationDeviceTokenService.RequestDeviceTokenAsync();

            var deviceRegistrationInformation = new DeviceRegistrationInformation
            {
                DeviceToken = deviceNotificationData.DeviceToken,
                Platform = deviceNotificationData.Platform,
                NotificationPreference = new()
                {
                    upNextFrequencyOption
                }
            };

            var response = await _apiClient.ExecuteAsync(
                new SubmitDeviceRegistrationRequest(deviceRegistrationInformation));

            // The repository entry is replaced only after the server call returns; if the call
            // throws, any earlier stored registration stays as it was.
            _deviceInformationRepository.DeviceRegistration = new()
            {
                Id = response.DeserializedResponse.Registration,
            };
        }

        public async Task UnregisterAsync()
        {
            if (_deviceInformationRepository.HasRegisteredDevice)
            {
                var unregisterRequest =
                    new UnregisterDeviceRequest(_deviceInformationRepository.DeviceRegistration.Id);

                await _apiClient.ExecuteAsync(unregisterRequest);
                // Cleared only after the unregister call completes, so a failed call leaves the
                // stored id in place.
                _deviceInformationRepository.DeviceRegistration = null;
            }
        }
    }
}
