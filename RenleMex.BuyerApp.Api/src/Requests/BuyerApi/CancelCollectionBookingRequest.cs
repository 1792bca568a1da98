using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Cancels a collection booking, by its booking reference.
    /// </summary>
    public class CancelCollectionBookingRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private readonly string _bookingReference;

        public CancelCollectionBookingRequest(string bookingReference)
        {
            _bookingReference = bookingReference;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Delete };
        }

        public string LinkKey => "bookcollection";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The booking reference is added to the link's path as one more segment; a query on the
        /// link is kept.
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
