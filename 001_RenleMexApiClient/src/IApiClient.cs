using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.ApiClient
{
    /// <summary>
    /// Runs API requests and keeps unauthorized calls queued until the caller either runs them
    /// again or cancels them.
    /// </summary>
    public interface IApiClient
    {
        /// <summary>
        /// Emitted when a request returns 401 and it is unauthorized, meaning the session has expired
        /// Subscribe to this even to do whatever needs to be done when someone's session has run out
        /// </summary>
        EventHandler SessionExpiredEvent { get; set; }

        /// <summary>
        /// Execute the specified <see cref="ApiRequest{T}"/>. The response type is that of the type param on the request
        /// </summary>
        /// <typeparam name="T"> The expected response type </typeparam>
        /// <param name="request"> The request to execute </param>
        /// <param name="cancellationToken"> Token attached to the request </param>
        /// <returns>A <see cref="ApiResponse{T}"/> with the response type </returns>
        Task<ApiResponse<T>> ExecuteAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Execute the <see cref="ApiRequest{T}"/> that have been requested as unauthorized. They are stored and executed
        /// once this method is invoked. Currently used when updating the oauth token
        /// </summary>
        void ExecuteUnauthorizedRequests();

        /// <summary>
        /// Cancels any request that have been requested as unauthorized.
        /// </summary>
        void CancelUnauthorizedRequests();
    }
}
