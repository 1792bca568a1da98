using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Changes a collection booking, named by its booking reference, with the same body as a
    /// booking. reservationId is null when the booking keeps its timeslot.
    /// </summary>
    public class EditCollectionRequest : BuyerAppApiRequest<BookCollectionResponse>, IResolvableRequest
    {
        private readonly string _bookingReference;

        public EditCollectionRequest(DateTime startDate, DateTime endDate, string bookingReference, long? reservationId, string collectionType, string locationName, List<VehicleToBeBooked> vehicles, List<CollectionAgent> collectionAgents)
        {
            _bookingReference = bookingReference;
            var body = new BookCollectionRequestBody
            {
                StartDateTime = startDate,
                EndDateTime = endDate,
                ReservationId = reservationId,
                CollectionType = collectionType,
                LocationName = locationName,
                Vehicles = vehicles,
                CollectionAgents = collectionAgents
            };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Put,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "bookcollection";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The booking reference is added to the link's path as one more segment.
        /// </summary>
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            builder.Path = $"{builder.Path.TrimEnd('/')}/{Uri.EscapeDataString(_bookingReference)}";
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
