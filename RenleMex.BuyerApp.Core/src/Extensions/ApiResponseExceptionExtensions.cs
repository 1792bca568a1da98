/*
 * Reads error details out of failed API calls. One method deserializes the HTTP error body into a
 * caller-chosen type with Newtonsoft.Json; the other turns any exception into a status code
 * number.
 */
using RenleMex.ApiClient;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class ApiResponseExceptionExtensions
    {
        public static async Task<T> GetDeserializedBody<T>(this ApiResponseException e)
        {
            var json = await e.HttpResponse.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<T>(json);
        }

        public static int GetApiStatusCode(this Exception exception)
        {
            if (exception is ApiResponseException apiResponseException
                && apiResponseException.HttpResponse != null)
            {
                return (int)apiResponseException.HttpResponse.StatusCode;
            }

            // -1 means no HTTP status: the exception is not an ApiResponseException, or it carries
            // no response.
            return -1;
        }
    }
}
