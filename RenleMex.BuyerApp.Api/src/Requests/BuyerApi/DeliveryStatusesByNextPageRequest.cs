using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the first page of the buyer's deliveries for a session; the later pages come through
    /// DeliveryStatusesByLinkRequest.
    /// </summary>
    public class DeliveryStatusesByNextPageRequest : BuyerAppApiRequest<DeliveryVehicles>, IResolvableRequest
    {
        private readonly string _sessionId;
        private readonly string _filter;
        private readonly string _sortDirection;
        private readonly string _sort;
        private readonly string _q;

        /// <summary>
        /// All but the session are optional and are sent only when given. filter is a comma list of
        /// delivery statuses, or "All".
        /// </summary>
        public DeliveryStatusesByNextPageRequest(string sessionId, string filter = null, string sortDirection = null, string sort = null, string q = null)
        {
            _sessionId = sessionId;
            _filter = filter;
            _sortDirection = sortDirection;
            _sort = sort;
            _q = q;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "deliverylist";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["sessionId"] = _sessionId;
            SetIfGiven(query, "filter", _filter);
            SetIfGiven(query, "sortDirection", _sortDirection);
            SetIfGiven(query, "sort", _sort);
            SetIfGiven(query, "q", _q);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }

        private static void SetIfGiven(System.Collections.Specialized.NameValueCollection query, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                query[key] = value;
            }
        }
    }
}
