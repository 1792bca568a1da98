/*
 * Creates a separate VideoInformationService per sale code, all sharing the factory's API client,
 * so each sale gets its own state stream.
 */
using RenleMex.ApiClient;

namespace RenleMex.BuyerApp.Core.Services
{
    public class VideoInformationServiceFactory : IVideoInformationServiceFactory
    {
        private readonly IApiClient _apiClient;

        public VideoInformationServiceFactory(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public IVideoInformationService CreateVideoInformationService(string saleCode)
        {
            return new VideoInformationService(_apiClient, saleCode);
        }
    }
}
