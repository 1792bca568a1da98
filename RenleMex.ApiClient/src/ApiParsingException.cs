/*
 * Reports a response body that could not be deserialized, keeping every collected serializer error
 * message together with the response that carried them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;

namespace RenleMex.ApiClient
{
    public class ApiParsingException : ApiResponseException
    {
        public ReadOnlyCollection<string> Errors { get; }

        public ApiParsingException(ReadOnlyCollection<string> errors, HttpResponseMessage responseMessage)
            : base(responseMessage)
        {
            Errors = errors;
        }

        public override string Message
        {
            // Example: errors "a" and "b" give the base message followed by " Errors: a,b".
            get { return base.Message + " Errors: " + String.Join(",", Errors.ToArray()); }
        }
    }
}
