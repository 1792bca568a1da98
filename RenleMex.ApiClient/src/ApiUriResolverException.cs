/*
 * Raised for an unregistered discovery key, a missing link key or a failed discovery call; both
 * constructors defer to ApiException.
 */
using System;

namespace RenleMex.ApiClient
{
    public class ApiUriResolverException : ApiException
    {
        public ApiUriResolverException(string message)
            : base(message)
        {
        }

        public ApiUriResolverException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}
