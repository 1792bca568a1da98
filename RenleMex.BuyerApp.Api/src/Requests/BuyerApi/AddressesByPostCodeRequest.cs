/*
 * Builds a GET that holds its three filters in fields until SetLink receives the link, then merges
 * them into the query string already on Href. Each filter replaces any parameter of the same name
 * in Href, and Href's other parameters are kept.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Looks up the delivery addresses at a post code; only the answer's Addresses are filled.
    /// </summary>
    public class AddressesByPostCodeRequest : BuyerAppApiRequest<DeliveryQuotes>, IResolvableRequest
    {
        private const string PostCodeQuery = "postCode";
        private const string SaleCodeQuery = "saleCode";
        private const string VehicleIdentifiersQuery = "vehicleIdentifiers";
        private readonly string _postCode;
        private readonly string _saleCode;
        private readonly string _vehicleIdentifiers;

        public AddressesByPostCodeRequest(string postCode, string saleCode, string vehicleIdentifiers)
        {
            _postCode = postCode;
            _saleCode = saleCode;
            _vehicleIdentifiers = vehicleIdentifiers;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getaddressesbypostcode";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            // The existing query is parsed and later written back, so the parameters already on
            // the link survive.
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[PostCodeQuery] = _postCode;
            query[SaleCodeQuery] = _saleCode;
            query[VehicleIdentifiersQuery] = _vehicleIdentifiers;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
