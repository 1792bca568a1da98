/*
 * Holds requests that failed as unauthorized until the session is re-established or abandoned.
 * Each AddRequest returns a task that stays pending until ExecuteAllRequests replays the request
 * through a given client, or until CancelAllRequests cancels it. Both methods drain the list under
 * one lock, so each queued request is acted on once. Requests of different T share one list
 * because each is wrapped in TypeErasedRequest closures.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.ApiClient
{
    internal class ConcurrentRequestsQueue
    {
        private readonly object _locker = new object();

        private readonly List<TypeErasedRequest> _requestsQueue = new List<TypeErasedRequest>();

        public Task<ApiResponse<T>> AddRequest<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The caller awaits this source's task, and only the closures below complete it.
            var taskCompletionSource = new TaskCompletionSource<ApiResponse<T>>();

            Action<IApiClient> executeRequestDelegate = async apiClient =>
                                                        {
                                                            try
                                                            {
                                                                // A fresh copy is sent because the original message
                                                                // has already been sent once.
                                                                var clonedRequest = request.CloneRequest();
                                                                var response = await apiClient.ExecuteAsync(clonedRequest, cancellationToken).ConfigureAwait(false);
                                                                taskCompletionSource.SetResult(response);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                taskCompletionSource.SetException(e);
                                                            }
                                                        };

            Action cancelRequestDelegate = () => taskCompletionSource.SetCanceled();

            lock (_locker)
            {
                _requestsQueue.Add(new TypeErasedRequest(executeRequestDelegate, cancelRequestDelegate));
            }

            return taskCompletionSource.Task;
        }

        public void ExecuteAllRequests(IApiClient apiClient)
        {
            lock (_locker)
            {
                // Execute starts the async lambda, which returns at its first await. The lock is
                // therefore held only while the replays are started, not while they run.
                _requestsQueue.ForEach(request => request.Execute(apiClient));
                _requestsQueue.Clear();
            }
        }

        public void CancelAllRequests()
        {
            lock (_locker)
            {
                _requestsQueue.ForEach(request => request.Cancel());
                _requestsQueue.Clear();
            }
        }
    }
}
