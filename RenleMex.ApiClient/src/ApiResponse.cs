using System.Net;
using System.Net.Http;

namespace RenleMex.ApiClient
{
    /// <summary>
    /// A parsed body together with the raw response, so callers can still read headers and the
    /// status.
    /// </summary>
    public class ApiResponse<T>
    {
        public T DeserializedResponse { get; }
        public HttpResponseMessage HttpResponse { get; }
        /// <summary>
        /// The parsed body, or for IApiClient.ExecuteNtpAsync the address the answer points to.
        /// </summary>
        public object Response { get; }
        public HttpStatusCode StatusCode => HttpResponse.StatusCode;

        public ApiResponse(T deserializedResponse, HttpResponseMessage httpResponse, object response = null)
        {
            DeserializedResponse = deserializedResponse;
            HttpResponse = httpResponse;
            Response = response ?? deserializedResponse;
        }
    }
}
