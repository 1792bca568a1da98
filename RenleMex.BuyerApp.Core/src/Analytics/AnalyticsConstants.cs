/*
 * String constants for analytics error reporting: an event name, the parameter names sent with it,
 * and two error type values, nested under Errors so callers write
 * AnalyticsConstants.Errors.ErrorReason.
 */
namespace RenleMex.BuyerApp.Core.Analytics
{
    public class AnalyticsConstants
    {
        public static class Errors
        {
            public const string ErrorActionName = "error";
            public const string ErrorReason = "error_reason";
            public const string ErrorApiStatusCode = "error_api_status_code";
            public const string ErrorSourceAction = "error_source_action";
            public const string ErrorType = "error_type";
            public const string ErrorMessage = "error_message";
            public const string ApiError = "api_error";
            public const string GenericError = "generic_error";
        }
    }
}
