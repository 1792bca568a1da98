/*
 * Wraps the URI of a vehicle report, which is set once at construction and read-only afterwards.
 */
using System;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class VehicleDetailsReportViewInput
    {
        internal VehicleDetailsReportViewInput(Uri reportUri)
        {
            ReportUri = reportUri;
        }

        public Uri ReportUri { get; }
    }
}
