/*
 * Holds requests of any result type until a client is supplied, then runs or cancels them all in
 * one batch. AddRequest wraps each request in an execute delegate and a cancel delegate over a
 * TaskCompletionSource and returns that task immediately. ExecuteAllRequests or CancelAllRequests
 * later settles every queued task and empties the list under the same lock.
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

        public Task<ApiResponse<T>> AddRequest<T>(ApiRequest<T> request, CancellationToken cancellationToken = new CancellationToken())
        {
            var taskCompletionSource = new TaskCompletionSource<ApiResponse<T>>();
            // This async lambda is typed as Action, so Execute returns at its first await and
            // ExecuteAllRequests only starts the calls; results and failures reach callers through
            // the returned task.
            Action<IApiClient> executeDelegate = async (apiClient) =>
            {
                try
                {
                    // Each run sends a clone, so the queued original request is never sent itself.
                    var requestClone = request.CloneRequest();
                    var response = await apiClient.ExecuteAsync(requestClone, cancellationToken).ConfigureAwait(false);
                    taskCompletionSource.SetResult(response);
                }
                catch(Exception ex)
                {
                    taskCompletionSource.SetException(ex);
                }
            };

            Action cancelDelegate = () =>
            {
                taskCompletionSource.SetCanceled();
            };

            lock (_locker)
            {
                _requestsQueue.Add(new TypeErasedRequest(executeDelegate, cancelDelegate));
            }

            return taskCompletionSource.Task;
        }

        public void ExecuteAllRequests(IApiClient apiClient)
        {
            lock (_locker)
            {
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
