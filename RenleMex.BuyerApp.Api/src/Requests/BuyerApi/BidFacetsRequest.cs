/*
 * Builds a GET request for the bidding facet list of one tab. The constructor sets only the
 * method, and SetLink validates the link and adds the tab to its query to form the URI.
 */
using System;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class BidFacetsRequest : BuyerAppApiRequest<FacetList>, IResolvableRequest
    {
        private readonly string _tab;

        public BidFacetsRequest(string tab)
        {
            _tab = tab;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        public string LinkKey { get; } = "getbiddingfacetlist";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            // Parsing the link's own query keeps its parameters, and the indexer replaces any tab
            // already there: "?page=2&tab=old" with tab "won" ends holding page=2 and tab=won.
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["tab"] = _tab;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
