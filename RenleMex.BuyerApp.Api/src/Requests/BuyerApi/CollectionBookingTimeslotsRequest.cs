using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the collection timeslots of a site between two times, with the room left in each
    /// for the number of vehicles to collect.
    /// </summary>
    public class CollectionBookingTimeslotsRequest : BuyerAppApiRequest<List<Timeslot>>, IResolvableRequest
    {
        private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";
        private readonly string _locationName;
        private readonly int _numberOfVehicles;
        private readonly DateTime _startDate;
        private readonly DateTime _endDate;

        public CollectionBookingTimeslotsRequest(string locationName, int numberOfVehicles, DateTime startDate, DateTime endDate)
        {
            _locationName = locationName;
            _numberOfVehicles = numberOfVehicles;
            _startDate = startDate;
            _endDate = endDate;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "gettimeslots";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The times are sent as given, in the invariant culture and without a zone, for example
        /// "2024-03-05T14:07:09".
        /// </summary>
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["locationName"] = _locationName;
            query["numberOfVehicles"] = _numberOfVehicles.ToString(CultureInfo.InvariantCulture);
            query["startDate"] = _startDate.ToString(DateFormat, CultureInfo.InvariantCulture);
            query["endDate"] = _endDate.ToString(DateFormat, CultureInfo.InvariantCulture);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
