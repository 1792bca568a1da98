/*
 * Builds a parameterless GET for the clerk message texts; the constructor sets only the method,
 * and SetLink copies the link's address unchanged into RequestUri.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the texts of the clerk's predefined live sale messages.
    /// </summary>
    public class PredefinedClerkMessageTranslationsRequest : BuyerAppApiRequest<ClerkMessageTranslations>, IResolvableRequest
    {
        public PredefinedClerkMessageTranslationsRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getclerkmessagetranslations";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            // Nothing is added to the link, so any query it carries is sent as it is.
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
