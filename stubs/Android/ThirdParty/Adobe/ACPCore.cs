// Stand-in for the Adobe mobile SDK's core, extensions and Target callbacks: analytics are not rebuilt, calls are written to the trace.
using System.Diagnostics;
using Android.Runtime;

namespace Com.Adobe.Marketing.Mobile
{
    public static partial class ACPCore
    {
        public static Android.App.Application Application { get; set; }

        public static void Start(IAdobeCallback callback)
        {
            Trace.TraceInformation("ACPCore.Start");
            // Runs the callback at once on the calling thread with null, where the SDK runs it
            // only after its own startup completes.
            callback?.Call(null);
        }

        public static void ConfigureWithAppID(string appId) => Trace.TraceInformation("ACPCore.ConfigureWithAppID {0}", appId);

        public static void LifecycleStart(IDictionary<string, string> additionalContextData) =>
            Trace.TraceInformation("ACPCore.LifecycleStart {0}", Format(additionalContextData));

        public static void TrackState(string state, IDictionary<string, string> contextData) =>
            Trace.TraceInformation("ACPCore.TrackState {0} {1}", state, Format(contextData));

        public static void TrackAction(string action, IDictionary<string, string> contextData) =>
            Trace.TraceInformation("ACPCore.TrackAction {0} {1}", action, Format(contextData));

        private static string Format(IDictionary<string, string> data) =>
            data == null ? "" : string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static partial class ACPAnalytics
    {
        public static void RegisterExtension() => Trace.TraceInformation("ACPAnalytics.RegisterExtension");
    }

    public static partial class ACPIdentity
    {
        public static void RegisterExtension() => Trace.TraceInformation("ACPIdentity.RegisterExtension");
    }

    public static partial class ACPLifecycle
    {
        public static void RegisterExtension() => Trace.TraceInformation("ACPLifecycle.RegisterExtension");
    }

    public static partial class AEPAssurance
    {
        public static void RegisterExtension() => Trace.TraceInformation("AEPAssurance.RegisterExtension");
    }

    public partial interface IAdobeTargetDetailedCallback : IJavaObject
    {
        void Call(string p0, IDictionary<string, Java.Lang.Object> p1);

        void Fail(AdobeError p0);
    }

    public partial class AdobeError : Java.Lang.Object
    {
        private AdobeError()
        {
        }
    }
}
