/*
 * Wraps a network call's outcome: either a response or the exception raised instead. The private
 * constructor means instances come only from FromResponse or FromException, and callers check
 * HasException before reading Response.
 */
using System;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public class NetworkResponse<TResponseType>
    {
        private NetworkResponse(TResponseType response, Exception exception)
        {
            Response = response;
            Exception = exception;
        }

        public TResponseType Response { get; }
        public Exception Exception { get; }
        public bool HasException => Exception != null;

        public static NetworkResponse<TResponseType> FromResponse(TResponseType response)
        {
            return new NetworkResponse<TResponseType>(response, null);
        }

        public static NetworkResponse<TResponseType> FromException(Exception exception)
        {
            // Response is left at the type's default, which is null for reference types.
            return new NetworkResponse<TResponseType>(default, exception);
        }
    }
}
