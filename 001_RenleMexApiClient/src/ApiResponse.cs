/*
 * Pairs the deserialized body with the raw HttpResponseMessage, so callers can read the status and
 * headers alongside the parsed value.
 */
using System.Net.Http;

namespace RenleMex.ApiClient
{
    public class ApiResponse<T>
    {
        public ApiResponse(T deserializedResponse, HttpResponseMessage httpResponse)
        {
            DeserializedResponse = deserializedResponse;
            HttpResponse = httpResponse;
        }

        public T DeserializedResponse { get; }

        public HttpResponseMessage HttpResponse { get; }
    }
}
