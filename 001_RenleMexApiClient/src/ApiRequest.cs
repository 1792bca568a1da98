/*
 * Describes one HTTP call and how to turn its response into a T or into an ApiResponseException.
 * The client sends HttpRequest, then calls ParserDelegate on success or ExceptionParserDelegate on
 * failure. Both default to JSON parsing with Newtonsoft and can be replaced per request.
 * CloneRequest produces a copy that can be sent again, which the retry queue relies on because
 * HttpClient will not send the same HttpRequestMessage twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RenleMex.ApiClient
{
    public class ApiRequest<T>
    {
        public ApiRequest()
        {
            ParserDelegate = ParseHttpResponse;
            ExceptionParserDelegate = ParseException;
            ShouldAddAuthorization = true;
        }
        
        public ApiRequest(HttpMethod httpMethod, Link link) : this()
        {
            link.Validate();
            HttpRequest = new HttpRequestMessage(httpMethod, link.Href);
        }


        /// <summary>
        /// Wraps the raw URI in a Link so it goes through the same validation as the Link
        /// constructor.
        /// </summary>
        public ApiRequest(HttpMethod httpMethod, string requestUri) : this(httpMethod, new Link { Href = requestUri })
        {
        }

        public Func<HttpResponseMessage, Task<T>> ParserDelegate { get; set; }

        public Func<HttpResponseMessage, Task<ApiResponseException>> ExceptionParserDelegate { get; set; }

        public HttpRequestMessage HttpRequest { get; protected set; }

        public bool ShouldAddAuthorization { get; set; }

        public bool ShouldTriggerSessionExpiredEvent { get; set; } = true;

        protected JsonSerializerSettings JsonSerializerSettings { get; set; } = new JsonSerializerSettings();

        protected JsonSerializerSettings ExceptionJsonSerializerSettings { get; set; } = new JsonSerializerSettings();

        internal ApiRequest<T> CloneRequest()
        {
            // MemberwiseClone copies references, so the clone shares delegates and serializer
            // settings with this request; only the HTTP message is replaced by a copy.
            var result = (ApiRequest<T>)MemberwiseClone();
            result.HttpRequest = HttpRequest.Clone();
            return result;
        }
        
        private async Task<T> ParseHttpResponse(HttpResponseMessage httpResponse)
        {
            var errors = new List<string>();

            // The handler is reassigned on every parse so each call records into its own errors
            // list. Marking an error handled lets deserialization continue and gather all errors
            // instead of stopping at the first.
            JsonSerializerSettings.Error = (sender, args) =>
            {
                errors.Add(args.ErrorContext.Error.Message);
                args.ErrorContext.Handled = true;
            };

            var deserializedData = JsonConvert.DeserializeObject<T>(await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false), JsonSerializerSettings);
            // Any recorded error turns the whole result into an ApiParsingException, even if a
            // partial object was built.
            if (errors.Any())
            {
                throw new ApiParsingException(new System.Collections.ObjectModel.ReadOnlyCollection<string>(errors), httpResponse);
            }

            return deserializedData;
        }

        private async Task<ApiResponseException> ParseException(HttpResponseMessage httpResponse)
        {
            // Without a body there is nothing to parse, so the exception carries no ApiError.
            if (httpResponse.Content == null)
            {
                return new ApiResponseException(httpResponse);
            }

            var stringContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

            // Errors are swallowed here, so a body that is not the expected error JSON still
            // yields an ApiResponseException, with a ResponseObject that may be null or only
            // partly filled.
            ExceptionJsonSerializerSettings.Error = (sender, args) =>
            {
                args.ErrorContext.Handled = true;
            };

            var responseObject = JsonConvert.DeserializeObject<ApiError>(stringContent, ExceptionJsonSerializerSettings);

            return new ApiResponseException(httpResponse, responseObject);
        }
    }
}
