/*
 * Exception raised by the clerk message translation service, either directly for unmapped subject
 * codes or wrapping the underlying error.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class TranslateClerkMessageException : Exception
    {
        public TranslateClerkMessageException()
        {
        }

        public TranslateClerkMessageException(string message) : base(message)
        {
        }

        public TranslateClerkMessageException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
