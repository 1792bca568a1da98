/*
 * Exception raised when a successful response body could not be deserialized. It carries every
 * message collected while deserializing and appends them, comma-joined, to the base request
 * description.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;

namespace RenleMex.ApiClient
{
    public class ApiParsingException : ApiResponseException
    {
        public ApiParsingException(ReadOnlyCollection<string> errors, HttpResponseMessage httpResponse) : base(httpResponse)
        {
            Errors = errors;
        }

        public ReadOnlyCollection<string> Errors { get; }

        public override string Message => base.Message + " Errors: " + string.Join(",", Errors.ToArray());
    }
}
