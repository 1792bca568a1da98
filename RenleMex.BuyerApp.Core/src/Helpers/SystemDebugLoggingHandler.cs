/*
 * A message handler that wraps the inner handler. It reads the request body as text, sends the
 * request on, reads the response body as text and returns the response unchanged.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class SystemDebugLoggingHandler : DelegatingHandler
    {
        public SystemDebugLoggingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Any failure reading the request body, including a request with no content, is
            // swallowed so the send still goes ahead.
            try
            {
                var requestBody = await request.Content.ReadAsStringAsync();
            }
            catch 
            { }

            try
            {
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

                var responseBody = await response.Content.ReadAsStringAsync();

                return response;
            }
            catch (Exception)
            {
                // Exceptions from the send or from reading the response propagate to the caller
                // with their original stack trace.
                throw;
            }
        }
    }
}
