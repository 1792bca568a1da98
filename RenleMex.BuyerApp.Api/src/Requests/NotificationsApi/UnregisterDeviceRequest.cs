/*
 * Sends a DELETE to the notifications API's unregister link, with the registration id put in place
 * of its {registrationId} placeholder, and types the reply as VoidResponse.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.NotificationsApi
{
    public class UnregisterDeviceRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string RegistrationIdPlaceholder = "{registrationId}";
        private string _registrationId;

        public UnregisterDeviceRequest(string registrationId)
        {
            _registrationId = registrationId;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Delete
            };
            // As with device registration, a failed call does not raise the session-expired event.
            ShouldTriggerSessionExpiredEvent = false;
        }

        public string LinkKey => "unregister";

        public string DiscoveryApiLinkKey => "notifications";

        public void SetLink(Link link)
        {
            // The link's href must become an absolute URI once the id is substituted, or the Uri
            // constructor throws.
            HttpRequest.RequestUri = new Uri(link.Replace(RegistrationIdPlaceholder, _registrationId).Href);
        }
    }
}
