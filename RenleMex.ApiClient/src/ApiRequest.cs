/*
 * Describes one typed HTTP call: the request message, whether to add authorization and raise a
 * session-expired event, and two replaceable delegates that turn a response into T or into an
 * ApiResponseException. The default delegates deserialize JSON with Json.NET and collect errors
 * instead of stopping at the first. CloneRequest gives each execution its own HttpRequestMessage,
 * because HttpClient refuses to send the same message twice.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Extensions;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace RenleMex.ApiClient
{
    public class ApiRequest<T>
    {
        public bool ShouldTriggerSessionExpiredEvent { get; set; } = true;

        public ApiRequest()
        {
            // Both parsers are public settable delegates, so a request can replace either one;
            // these assignments install the JSON defaults.
            ParserDelegate = ParseHttpResponse;
            ExceptionParserDelegate = ParseException;
            ShouldAddAuthorization = true;
        }

        public ApiRequest(HttpMethod httpMethod, Link link) : this()
        {
            // The link is validated before the message is built, so a bad link fails during
            // construction rather than when the request is sent.
            link.Validate();
            HttpRequest = new HttpRequestMessage(httpMethod, link.Href);
        }

        /// <summary>
        /// A bare URI is wrapped in a Link so that it goes through the same validation.
        /// </summary>
        public ApiRequest(HttpMethod httpMethod, string uri) :
            this(httpMethod, new Link { Href = uri })
        {
        }

        protected JsonSerializerSettings JsonSerializerSettings { get; set; } =
            new JsonSerializerSettings();
        protected JsonSerializerSettings ExceptionJsonSerializerSettings { get; set; } =
            new JsonSerializerSettings();

        public Func<HttpResponseMessage, Task<T>> ParserDelegate { get; set; }
        public Func<HttpResponseMessage, Task<ApiResponseException>> ExceptionParserDelegate { get; set; }
        public HttpRequestMessage HttpRequest { get; protected set; }
        public bool ShouldAddAuthorization { get; set; }

        internal ApiRequest<T> CloneRequest()
        {
            // MemberwiseClone is shallow: the copy shares the delegates and both serializer
            // settings objects with this request, and only HttpRequest is replaced.
            var request = (ApiRequest<T>)MemberwiseClone();
            request.HttpRequest = HttpRequest.Clone();
            return request;
        }

        private async Task<T> ParseHttpResponse(HttpResponseMessage httpResponse)
        {
            var errors = new List<string>();

            // Marking each error handled lets Json.NET keep going, so the list gathers every
            // message; assigning the handler replaces any handler a previous parse put on the same
            // settings.
            JsonSerializerSettings.Error = (sender, args) =>
            {
                errors.Add(args.ErrorContext.Error.Message);
                args.ErrorContext.Handled = true;
            };

            var result = JsonConvert.DeserializeObject<T>(
                await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false),
                JsonSerializerSettings);

            // Any recorded error discards the partial result, so two bad fields yield one
            // ApiParsingException that lists two messages.
            if (errors.Any())
            {
                throw new ApiParsingException(new ReadOnlyCollection<string>(errors), httpResponse);
            }
            return result;
        }

        private async Task<ApiResponseException> ParseException(HttpResponseMessage httpResponse)
        {
            // With no content there is nothing to read, so the exception carries only the
            // response.
            if (httpResponse.Content == null)
            {
                return new ApiResponseException(httpResponse);
            }

            var serializedResponse = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

            // Errors are swallowed here, so a body that is not a valid ApiError still yields an
            // exception, with ResponseObject possibly partly filled or null.
            ExceptionJsonSerializerSettings.Error = (sender, args) =>
            {
                args.ErrorContext.Handled = true;
            };

            var responseObject =
                JsonConvert.DeserializeObject<ApiError>(serializedResponse, ExceptionJsonSerializerSettings);
            return new ApiResponseException(httpResponse, responseObject);
        }
    }
}
