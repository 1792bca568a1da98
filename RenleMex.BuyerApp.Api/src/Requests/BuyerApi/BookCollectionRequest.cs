/*
 * Builds a POST whose JSON body describes a collection in a reserved timeslot: the dates,
 * collection type, location, vehicles, customer and agents. SetLink later supplies the address
 * from a validated Link.
 */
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
    /// Books the collection of vehicles in a reserved timeslot. The answer holds one booking
    /// reference per booking made.
    /// </summary>
    public class BookCollectionRequest : BuyerAppApiRequest<List<BookCollectionResponse>>, IResolvableRequest
    {
        /// <summary>
        /// collectionType is the raw collection type, such as "Driver" or "SingleTransporter".
        /// </summary>
        public BookCollectionRequest(DateTime startDate, DateTime endDate, long reservationId, string collectionType, string locationName, List<VehicleToBeBooked> vehicles, Customer customer, List<CollectionAgent> collectionAgents)
        {
            // ReservationId is nullable in the body, but this constructor always fills it from a
            // long, so the body always names a reservation.
            var body = new BookCollectionRequestBody
            {
                StartDateTime = startDate,
                EndDateTime = endDate,
                ReservationId = reservationId,
                CollectionType = collectionType,
                LocationName = locationName,
                Vehicles = vehicles,
                Customer = customer,
                CollectionAgents = collectionAgents
            };
            // Serialization happens once, at construction. Changes made afterwards to the vehicles
            // or agents lists do not reach the content already built.
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "bookcollection";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            // Validate is called before Href is parsed into the request URI.
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
