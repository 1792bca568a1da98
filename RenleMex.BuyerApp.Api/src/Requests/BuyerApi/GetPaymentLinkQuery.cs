using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Asks for the payment page of an invoice at the invoice's generateOpenBankingPaymentLink
    /// address.
    /// </summary>
    public class GetPaymentLinkQuery : BuyerAppApiRequest<Link>
    {
        public GetPaymentLinkQuery(string url)
        {
            var link = new Link { Href = url };
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
