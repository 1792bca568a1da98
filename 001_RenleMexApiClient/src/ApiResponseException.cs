/*
 * Exception for a non-success HTTP response. It holds the response and, when the body could be
 * parsed, its ApiError.
 */
using System.Net.Http;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient
{
    public class ApiResponseException : ApiException
    {
        public ApiResponseException(HttpResponseMessage httpResponse, ApiError responseObject = null)
        {
            HttpResponse = httpResponse;
            ResponseObject = responseObject;
        }

        public HttpResponseMessage HttpResponse { get; }

        public ApiError ResponseObject { get; }

        /// <summary>
        /// Built from the originating request, e.g. "Method: GET Uri: &lt;absolute uri&gt; Status
        /// Code: 404", with the status code shown as a number.
        /// </summary>
        public override string Message => $"Method: {HttpResponse.RequestMessage.Method} Uri: {HttpResponse.RequestMessage.RequestUri.AbsoluteUri} Status Code: {(int) HttpResponse.StatusCode}";
    }
}
