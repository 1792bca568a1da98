/*
 * Builds an "error" action for any IAnalyticsLogger, with the reason, source action and status
 * code always present.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Analytics
{
    public static class IAnalyticsLoggerExtensions
    {
        public static void LogError(this IAnalyticsLogger logger, string reason, string actionSource, int errorApiStatusCode = -1, string errorMessage = null)
        {
            var dictionary = new Dictionary<string, string> {
                {"error_reason", reason},
                {"error_source_action", actionSource},
                {"error_api_status_code", errorApiStatusCode.ToString() }
            };

            // Any status code other than the default -1 marks the error as api_error. Otherwise it
            // is generic_error, and error_api_status_code is still sent as "-1".
            if(errorApiStatusCode != -1)
            {
                dictionary["error_type"] = "api_error";
                dictionary["error_api_status_code"] = errorApiStatusCode.ToString();
            }
            else
            {
                dictionary["error_type"] = "generic_error";
            }

            if(!string.IsNullOrWhiteSpace(errorMessage))
            {
                // Messages longer than 100 characters are cut to their first 100. Blank or
                // whitespace-only messages are left out.
                dictionary["error_message"] = errorMessage.Length > 100 ? errorMessage.Substring(0,100) : errorMessage;
            }

            logger.LogAction("error", dictionary);
        }
    }
    
}
