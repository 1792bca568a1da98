using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Follows the address that GetPaymentLinkQuery led to, and reads the payment link there.
    /// </summary>
    public class GetPaymentLinkRedirectionQuery : BuyerAppApiRequest<Link>
    {
        /// <summary>
        /// uri is the Response of the earlier answer: a Uri or an absolute address as text.
        /// </summary>
        public GetPaymentLinkRedirectionQuery(object uri)
        {
            var link = new Link { Href = uri is Uri address ? address.AbsoluteUri : uri?.ToString() };
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
