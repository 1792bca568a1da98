namespace RenleMex.BuyerApp.Core.Extensions
{
    using System.Collections.Generic;
    using RenleMex.BuyerApp.Core.Analytics;

    /// <summary>
    /// Extensions methods for IAnalyticsLogger
    /// </summary>
    public static class IAnalyticsLoggerExtensions
    {
        /// <summary>
        /// Extensions method to log execution time.
        /// </summary>
        /// <param name="analyticsLogger">The analytics logger.</param>
        /// <param name="actionName">The name of the action being tracked.</param>
        /// <param name="timeTakenInMillisec">The milliseconds taken to perform action.</param>
        public static void LogExecutionTime(this IAnalyticsLogger analyticsLogger, string actionName, long timeTakenInMillisec)
        {
            // The time is written as a plain integer string, e.g. 1500 becomes "1500". The
            // property key "execution_Time" must stay exactly as written for existing analytics.
            var properties = new Dictionary<string, string>
            {
                { "execution_Time", $"{timeTakenInMillisec}" }
            };

            analyticsLogger.LogAction(actionName, properties);
        }
    }
}
