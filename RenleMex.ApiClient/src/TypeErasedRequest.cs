using System;

namespace RenleMex.ApiClient
{
    /// <summary>
    /// ApiRequest&lt;T> can't be stored in a collection with a different T param, this workarounds that by
    /// capturing the request object and creating two delegates that can be stored.
    /// Execute delegate is needed to deffer actual execution of request, Cancel delegate is needed to cancel TaskCompletionSource when needed.
    /// </summary>
    internal class TypeErasedRequest
    {
        /// <summary>
        /// Captures the typed request and its completion source in closures, so the queue needs no
        /// generic type.
        /// </summary>
        private readonly Action<IApiClient> _executeRequestDelegate;
        private readonly Action _cancelRequestDelegate;

        public TypeErasedRequest(Action<IApiClient> executeRequestDelegate, Action cancelRequestDelegate)
        {
            _executeRequestDelegate = executeRequestDelegate;
            _cancelRequestDelegate = cancelRequestDelegate;
        }

        /// <summary>
        /// Only starts the request; completion is reported through the captured task, not through
        /// this call.
        /// </summary>
        public void Execute(IApiClient apiClient)
        {
            _executeRequestDelegate(apiClient);
        }

        public void Cancel()
        {
            _cancelRequestDelegate();
        }
    }
}
