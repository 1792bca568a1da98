/*
 * Builds an analytics label of the form "type|severity" from the report link's type and the red
 * and amber counts summed over the assessment's category mappings. A missing link gives the type
 * "none".
 */
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Extensions
{
	public static class VehicleAssessmentExtensions
	{
		public static string GetAnalyticsColor(this VehicleAssessment assessment, ReportLink reportLink)
		{
            // A null assessment or null mapping gives a null sum, and null > 0 is false.
            var hasRed = assessment?.CategoryMapping?.Sum(element => element.NumberOfRed) > 0;
            var hasAmber = assessment?.CategoryMapping?.Sum(element => element.NumberOfAmber) > 0;
            var hasRedAmber = hasRed && hasAmber;

            var type = reportLink?.Type.GetMechanicalReportAnalytics() ?? "none";

            if (assessment?.CategoryMapping?.Any() != true)
            {
                return $"{type}|none";
            }

            // Red and amber together take priority over either alone, so 2 red and 1 amber gives
            // "type|red-amber".
            if (hasRedAmber)
            {
				return $"{type}|red-amber";
			}
            
            if (hasRed)
            {
                return $"{type}|red";
			}
            
            if (hasAmber)
            {
                return $"{type}|amber";
			}
            
            return $"{type}|green";
		}
	}
}
