/*
 * Base type for the client's API exceptions; each constructor passes its message and inner
 * exception straight to Exception.
 */
using System;

namespace RenleMex.ApiClient
{
    public class ApiException : Exception
    {
        public ApiException() : base()
        {
        }

        public ApiException(string message) : base(message)
        {
        }

        public ApiException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
