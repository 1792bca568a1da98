/*
 * Sends ApiRequests through a shared HttpClient and turns the responses into ApiResponse values or
 * typed exceptions. Before sending, a resolvable request gets its URI from the IUriResolver, and
 * the stored token is added as the Authorization header. For requests that allow it, a 401
 * response is parked in a queue and SessionExpiredEvent is raised. The caller then waits until the
 * host calls ExecuteUnauthorizedRequests, which replays the queue through this client, or
 * CancelUnauthorizedRequests.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Extensions;
using RenleMex.ApiClient.OAuth;
using RenleMex.ApiClient.Requests;

namespace RenleMex.ApiClient
{
    public class HttpApiClient : IApiClient
    {
        private readonly ConcurrentRequestsQueue _unauthorizedRequestsQueue = new ConcurrentRequestsQueue();

        private readonly HttpClient _httpClient;

        private readonly IUriResolver _uriResolver;
        
        private readonly IOAuthTokenRepository _tokenRepository;

        public HttpApiClient(HttpClient httpClient, IUriResolver uriResolver, IOAuthTokenRepository tokenRepository)
        {
            _httpClient = httpClient;
            _uriResolver = uriResolver;
            _tokenRepository = tokenRepository;
        }

        public EventHandler SessionExpiredEvent { get; set; }

        public async Task<ApiResponse<T>> ExecuteAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Resolution goes through this same client, so any discovery request it sends
                // passes through ExecuteAsync as well.
                if (request is IResolvableRequest resolvableRequest)
                {
                    var link = await _uriResolver.GetLinkForKeyAsync(resolvableRequest.DiscoveryApiLinkKey, resolvableRequest.LinkKey, this, cancellationToken)
                                                 .ConfigureAwait(false);
                    
                    resolvableRequest.SetLink(link);
                }
                
                if (request.ShouldAddAuthorization)
                {
                    AddAuthorization(request);
                }
                
                var httpResponse = await _httpClient.SendAsync(request.HttpRequest, cancellationToken).ConfigureAwait(false);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var deserializedObject = await request.ParserDelegate(httpResponse).ConfigureAwait(false);

                    // Checked after parsing, so a cancellation that arrives while the body is read
                    // still ends in OperationCanceledException instead of a result.
                    cancellationToken.ThrowIfCancellationRequested();
                    
                    return new ApiResponse<T>(deserializedObject, httpResponse);
                }
                else
                {
                    var exception = await request.ExceptionParserDelegate(httpResponse).ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    throw exception;
                }
            }
            catch (ApiParsingException)
            {
                // Parsing failures derive from ApiResponseException, so they are rethrown here
                // before the 401 handling below can catch them.
                throw;
            }
            catch (ApiResponseException exception)
            {
                // Only a 401 on a request that opts in is queued. For example, a 404, or a 401
                // with ShouldTriggerSessionExpiredEvent false, propagates unchanged.
                if (!exception.IsUnauthorized() || !request.ShouldTriggerSessionExpiredEvent)
                {
                    throw;
                }

                // Trigger session expired event
                var requestCompletionSource = _unauthorizedRequestsQueue.AddRequest(request, cancellationToken);
                
                // The request is queued before the event fires, so a handler that calls
                // ExecuteUnauthorizedRequests right away finds it.
                SessionExpiredEvent?.Invoke(this, null);

                try
                {
                    // Completes only when ExecuteUnauthorizedRequests or
                    // CancelUnauthorizedRequests runs; until then this call waits unless the caller cancels.
                    var cancellationCompletionSource = new TaskCompletionSource<bool>();
                    using (cancellationToken.Register(() => cancellationCompletionSource.TrySetResult(true)))
                    {
                        await Task.WhenAny(requestCompletionSource, cancellationCompletionSource.Task).ConfigureAwait(false);
                    }

                    // If the caller's token fired first, this call stops waiting and throws, while
                    // the queued entry remains in the queue.
                    cancellationToken.ThrowIfCancellationRequested();

                    return await requestCompletionSource.ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    // A cancelled queue entry surfaces as TaskCanceledException when its task is
                    // awaited, and is reported as RequestCanceledDueToNoReauthException.
                    throw new RequestCanceledDueToNoReauthException();
                }
            }
            catch (ApiUriResolverException)
            {
                throw;
            }
            catch (InvalidLinkException)
            {
                throw;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                throw;
            }
            catch (OperationCanceledException operationCanceledException)
            {
                // A cancellation the caller did not ask for, such as an HttpClient timeout, is
                // wrapped as ApiException. Caller cancellation propagates as is.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw;
                }

                throw new ApiException(operationCanceledException.Message, operationCanceledException);
            }
            catch (Exception e)
            {
                // Any other failure, e.g. a network error, becomes ApiException unless the caller
                // has cancelled, in which case the cancellation is thrown instead.
                cancellationToken.ThrowIfCancellationRequested();
                
                throw new ApiException(e.Message, e);
            }
        }

        public void ExecuteUnauthorizedRequests()
        {
            _unauthorizedRequestsQueue.ExecuteAllRequests(this);
        }

        public void CancelUnauthorizedRequests()
        {
            _unauthorizedRequestsQueue.CancelAllRequests();
        }
        
        private void AddAuthorization<T>(ApiRequest<T> request)
        {
            // With no stored token, the request keeps whatever Authorization header it already
            // had, if any.
            if (_tokenRepository.Token != null)
            {
                request.HttpRequest.Headers.Authorization = _tokenRepository.Token.AsAuthenticationHeaderValue();
            }
        }
    }
}
