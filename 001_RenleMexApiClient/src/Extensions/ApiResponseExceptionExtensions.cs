/*
 * Tells whether an ApiResponseException came from a 401 response; a null HttpResponse counts as
 * not unauthorized.
 */
using System.Net;

namespace RenleMex.ApiClient.Extensions
{
    public static class ApiResponseExceptionExtensions
    {
        public static bool IsUnauthorized(this ApiResponseException exception)
        {
            return exception.HttpResponse?.StatusCode == HttpStatusCode.Unauthorized;
        }
    }
}
