// Stand-in for Microsoft.AppCenter and Microsoft.AppCenter.Analytics: not rebuilt here, the start is written to the trace.
using System.Diagnostics;

namespace Microsoft.AppCenter
{
    public static partial class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Trace.TraceInformation("AppCenter.Start {0}", string.Join(", ", services.Select(service => service.FullName)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static partial class Analytics
    {
    }
}
