// Stand-in for Microsoft.AppCenter.Crashes, a crash-reporting service that is not rebuilt here:
// reports are written to the trace.
using System.Diagnostics;

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }
        public string FileName { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    public static class Crashes
    {
        /// <summary>
        /// Only writes trace lines during the call; App Center instead stores the report and
        /// uploads it to its service.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            Trace.TraceError("Crash report: {0}", exception);
            foreach (var property in properties ?? new Dictionary<string, string>())
                Trace.TraceError("  {0} = {1}", property.Key, property.Value);
            foreach (var attachment in attachments ?? Array.Empty<ErrorAttachmentLog>())
                Trace.TraceError("  attachment {0}: {1}", attachment.FileName, attachment.Text);
        }
    }
}
