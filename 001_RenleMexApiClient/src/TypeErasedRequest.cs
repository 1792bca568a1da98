/*
 * Hides a request's result type behind two closures, one to run it and one to cancel it, so
 * requests of different T can share one queue. The closures hold the typed request and its
 * completion source.
 */
using System;

namespace RenleMex.ApiClient
{
    internal class TypeErasedRequest
    {
        private readonly Action<IApiClient> _executeRequestDelegate;

        private readonly Action _cancelRequestDelegate;

        public TypeErasedRequest(Action<IApiClient> executeRequestDelegate, Action cancelRequestDelegate)
        {
            _executeRequestDelegate = executeRequestDelegate;
            _cancelRequestDelegate = cancelRequestDelegate;
        }

        public void Execute(IApiClient apiClient)
        {
            _executeRequestDelegate.Invoke(apiClient);
        }
        
        public void Cancel()
        {
            _cancelRequestDelegate.Invoke();
        }
    }
}
