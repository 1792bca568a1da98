/*
 * Registers a device with the notifications API by POSTing the registration information as UTF-8
 * JSON to the link given to SetLink.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.NotificationsApi;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace RenleMex.BuyerApp.Api.Requests.NotificationsApi
{
    public class SubmitDeviceRegistrationRequest : BuyerAppApiRequest<DeviceRegistrationResponse>, IResolvableRequest
    {

        public SubmitDeviceRegistrationRequest(DeviceRegistrationInformation registrationInformation )
        {         
            // The body is serialized at construction, so changes made to registrationInformation
            // afterwards are not sent.
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent( JsonConvert.SerializeObject( registrationInformation ), Encoding.UTF8, "application/json" )
            };
            // Authorization keeps the base default; only the session-expired event is turned off
            // for this call.
            ShouldTriggerSessionExpiredEvent = false;
        }

        public string LinkKey => "register";

        public string DiscoveryApiLinkKey => "notifications";

        public void SetLink(Link link)
        {
            link.Validate();

            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
