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

        public ApiResponse(T deserializedResponse, HttpResponseMessage httpResponse)
        {
            DeserializedResponse = deserializedResponse;
            HttpResponse = httpResponse;
        }
    }
}
