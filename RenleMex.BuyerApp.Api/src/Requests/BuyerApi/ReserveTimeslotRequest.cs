using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Holds a collection timeslot at a site for a number of slots while the booking is completed.
    /// The body names the timeslot and the site; the number of slots goes in the query.
    /// </summary>
    public class ReserveTimeslotRequest : BuyerAppApiRequest<ReservationResponse>, IResolvableRequest
    {
        private const string NumberOfRequiredSlotsQuery = "numberOfRequiredSlots";
        private readonly int _numberOfRequiredSlots;

        public ReserveTimeslotRequest(DateTime startDate, DateTime endDate, string locationName, int numberOfRequiredSlots)
        {
            _numberOfRequiredSlots = numberOfRequiredSlots;
            var body = ReserveTimeslotRequestBody.CreateForCollection(startDate, endDate, locationName);
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "reservetimeslot";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[NumberOfRequiredSlotsQuery] = _numberOfRequiredSlots.ToString(CultureInfo.InvariantCulture);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
