/*
 * Carries a failed HTTP response together with any error body parsed from it, and builds its
 * message from that response.
 */
using System.Net.Http;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient
{
    public class ApiResponseException : ApiException
    {
        public HttpResponseMessage HttpResponse { get; }
        public ApiError ResponseObject { get; }

        public ApiResponseException(HttpResponseMessage httpResponseMessage, ApiError responseObject = null)
        {
            HttpResponse = httpResponseMessage;
            ResponseObject = responseObject;
        }

        /// <summary>
        /// Example: a GET answered with 404 reads "Method: GET Uri: … Status Code: 404"; without a
        /// request message the method and URI are blank.
        /// </summary>
        public override string Message => $"Method: {HttpResponse.RequestMessage?.Method} Uri: {HttpResponse.RequestMessage?.RequestUri?.AbsoluteUri} " +
            $"Status Code: {(int)HttpResponse.StatusCode}";
    }
}
