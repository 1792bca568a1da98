/*
 * Whether the report icon shows a report as available or unavailable.
 */
namespace RenleMex.BuyerApp.Core.ViewModels;

public enum ReportIconViewModel
{
	ReportAvailable,
	ReportUnavailable
}
