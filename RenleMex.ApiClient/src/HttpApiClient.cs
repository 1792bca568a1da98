/*
 * Sends ApiRequest objects through one shared HttpClient and turns each HTTP reply into an
 * ApiResponse or a thrown exception. A resolvable request first gets its address from the
 * resolver, and the stored token is attached when the request asks for it. The request's own
 * delegates parse the reply: one for success, one that builds the exception for a failed status. A
 * 401 on a request that opts into session expiry is parked in a queue shared by all calls on this
 * client, until a SessionExpiredEvent handler calls ExecuteUnauthorizedRequests or
 * CancelUnauthorizedRequests. ExecuteNtpAsync wraps ExecuteAsync to report the address the reply
 * leads to.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using IdentityModel.Client;
using RenleMex.ApiClient.Requests;
using RenleMex.ApiClient.Extensions;
using RenleMex.ApiClient.OAuth;
using System.Runtime.ExceptionServices;

namespace RenleMex.ApiClient
{
    /// <summary>
    /// Sends requests, maps failures to ApiException types, and holds unauthorised requests until
    /// the session is renewed.
    /// </summary>
    public class HttpApiClient : IApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly IUriResolver _uriResolver;
        private readonly IOAuthTokenRepository _tokenRepository;
        /// <summary>
        /// Holds parked 401 requests from all concurrent ExecuteAsync calls on this instance, each
        /// paired with its caller's cancellation token.
        /// </summary>
        private readonly ConcurrentRequestsQueue _unauthorizedRequestsQueue = new ConcurrentRequestsQueue();

        public HttpApiClient(HttpClient httpClient, IUriResolver uriResolver, IOAuthTokenRepository tokenRepository)
        {
            _httpClient = httpClient;
            _uriResolver = uriResolver;
            _tokenRepository = tokenRepository;
        }

        /// <summary>
        /// Raised with null event args once for each parked request. If no handler calls
        /// ExecuteUnauthorizedRequests or CancelUnauthorizedRequests, the parked call waits until
        /// its own token is cancelled.
        /// </summary>
        public EventHandler SessionExpiredEvent { get; set; }

        public IOAuthTokenRepository OAuthTokenRepository => _tokenRepository;

        public async Task<ApiResponse<T>> ExecuteAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = new CancellationToken())
        {
            try
            {
                // Resolvable requests get their address from discovery just before sending, not at
                // construction.
                var resolvableRequest = request as IResolvableRequest;
                if (resolvableRequest != null)
                {
                    var link = await _uriResolver.GetLinkForKeyAsync(resolvableRequest.DiscoveryApiLinkKey,
                        resolvableRequest.LinkKey, this, cancellationToken).ConfigureAwait(false);
                    resolvableRequest.SetLink(link);
                }

                // Runs after link resolution, so the header goes on the request that will actually
                // be sent.
                if (request.ShouldAddAuthorization)
                {
                    AddAuthorization(request);
                }
                var httpResponse = await _httpClient.SendAsync(request.HttpRequest, cancellationToken).ConfigureAwait(false);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var resultApiResponse = await request.ParserDelegate(httpResponse).ConfigureAwait(false);
                    // A cancellation arriving after the body was parsed still wins over the
                    // result.
                    cancellationToken.ThrowIfCancellationRequested();
                    return new ApiResponse<T>(resultApiResponse, httpResponse);
                }
                else
                {
                    var resultApiException = await request.ExceptionParserDelegate(httpResponse).ConfigureAwait(false);
                    cancellationToken.ThrowIfCancellationRequested();
                    throw resultApiException;
                }
            }
            catch (ApiParsingException)
            {
                // Rethrown as is, so the general handler below does not wrap it in ApiException.
                throw;
            }
            catch (ApiResponseException ex)
            {
                // A 401 parks the request and raises the event. This call then waits for
                // ExecuteUnauthorizedRequests, CancelUnauthorizedRequests or the caller's cancel.
                if (ex.IsUnauthorized() && request.ShouldTriggerSessionExpiredEvent)
                {
                    try
                    {
                        // The request is queued before the event is raised, so a handler that
                        // re-authenticates at once still finds it.
                        var result = _unauthorizedRequestsQueue.AddRequest(request, cancellationToken);
                        SessionExpiredEvent?.Invoke(this, null);
                        var cancellationCompletionSource = new TaskCompletionSource<bool>();
                        // The registration only ends the wait on cancel and leaves the queued task
                        // alone. It is disposed once the wait is over.
                        using (cancellationToken.Register(() => cancellationCompletionSource.TrySetResult(true)))
                        {
                            await Task.WhenAny(result, cancellationCompletionSource.Task).ConfigureAwait(false);
                        }
                        // Exceptions thrown from inside this catch block skip the later catch
                        // clauses of the outer try. This OperationCanceledException reaches the
                        // caller as is, and only a TaskCanceledException from awaiting the queued
                        // task becomes RequestCanceledDueToNoReauthException.
                        cancellationToken.ThrowIfCancellationRequested();
                        return await result.ConfigureAwait(false);
                    }
                    catch (TaskCanceledException)
                    {
                        throw new RequestCanceledDueToNoReauthException();
                    }
                }
                else
                {
                    // Rethrows while keeping the original stack trace. The throw after it is never
                    // reached but satisfies the compiler.
                    ExceptionDispatchInfo.Capture(ex).Throw();
                    throw;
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
            catch (OperationCanceledException ex)
            {
                // Only a cancel by the caller's own token passes through. Any other cancel, such
                // as an HttpClient timeout, is wrapped in ApiException.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw;
                }
                throw new ApiException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // If the caller has cancelled, cancellation takes priority over any other failure.
                cancellationToken.ThrowIfCancellationRequested();
                throw new ApiException(ex.Message, ex);
            }
        }

        public async Task<ApiResponse<T>> ExecuteNtpAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = new CancellationToken())
        {
            try
            {
                var response = await ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
                // The handler leaves the address that a followed redirect led to on the request.
                return new ApiResponse<T>(response.DeserializedResponse, response.HttpResponse, request.HttpRequest.RequestUri);
            }
            catch (ApiResponseException ex) when (ex.HttpResponse.Headers.Location != null)
            {
                return new ApiResponse<T>(default(T), ex.HttpResponse, new Uri(request.HttpRequest.RequestUri, ex.HttpResponse.Headers.Location));
            }
        }

        /// <summary>
        /// Gives this client to the queue to run every parked request, which completes the tasks
        /// that waiting ExecuteAsync calls hold.
        /// </summary>
        public void ExecuteUnauthorizedRequests()
        {
            _unauthorizedRequestsQueue.ExecuteAllRequests(this);
        }

        public void CancelUnauthorizedRequests()
        {
            _unauthorizedRequestsQueue.CancelAllRequests();
        }

        /// <summary>
        /// With no token, the request is sent without an Authorization header.
        /// </summary>
        private void AddAuthorization<T>(ApiRequest<T> request)
        {
            // A null token leaves any Authorization header already set on the request unchanged.
            if(_tokenRepository.Token != null)
            {
                request.HttpRequest.Headers.Authorization = _tokenRepository.Token.AsAuthenticationHeaderValue();
            }
        }
    }
}
