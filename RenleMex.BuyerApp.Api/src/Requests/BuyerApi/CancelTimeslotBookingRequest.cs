using System;
using System.Globalization;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Releases a timeslot held by ReserveTimeslotRequest, by the reservation's id.
    /// </summary>
    public class CancelTimeslotBookingRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private readonly long _reservationId;

        public CancelTimeslotBookingRequest(long reservationId)
        {
            _reservationId = reservationId;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Delete };
        }

        public string LinkKey => "reservetimeslot";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The reservation id is added to the link's path as one more segment; a query on the link
        /// is kept.
        /// </summary>
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            builder.Path = $"{builder.Path.TrimEnd('/')}/{_reservationId.ToString(CultureInfo.InvariantCulture)}";
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
