/*
 * Sits in the HTTP pipeline, forwarding each request to the inner handler and then inspecting the
 * response body for a list of degraded services. The body is read as a string and parsed as JSON
 * into DegradedServicesInformation. Each listed service is reported to App Center as a tracked
 * error carrying the request method, URL and service name. The response goes back to the caller as
 * received, whether the list is present, absent or the body is not JSON; failures from sending or
 * reading propagate.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class DegradedServicesLoggingHandler : DelegatingHandler
    {
        public DegradedServicesLoggingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
        {
            try
            {
                var response = await InnerSendAsync(request, cancellationToken);

                try
                {
                    var responseReadText = await response.Content.ReadAsStringAsync();
                    var deserializedResponse = JsonConvert.DeserializeObject<DegradedServicesInformation>(responseReadText);

                    // An empty body deserializes to null, and a body without the list leaves it
                    // null; both return the response untouched.
                    if (deserializedResponse?.DegradedServices is null)
                    {
                        return response;
                    }

                    foreach (var service in deserializedResponse.DegradedServices)
                    {
                        try
                        {
                            // Throwing and catching at once gives the exception a stack trace
                            // before it is reported; one error is tracked per degraded service.
                            throw new DegradedServiceException($"Found degraded service: {service}");
                        }
                        catch (DegradedServiceException exception)
                        {
                            var errorProperties = new Dictionary<string, string>
                            {
                                { "Http Method", $"{request.Method}" },
                                { "Url", $"{request.RequestUri}"},
                                { "DegradedService", $"{service}" }
                            };

                            Crashes.TrackError(exception, errorProperties);
                        }
                    }
                }
                catch (JsonException)
                {
                    // Do nothing, as the response can be valid without containing a Degraded Svc message.
                    return response;
                }

                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private Task<HttpResponseMessage> InnerSendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
        {
            return base.SendAsync(request, cancellationToken);
        }
    }

    public class DegradedServiceException : Exception
    {
        public DegradedServiceException(string message) : base(message)
        {
        }
    }
}
