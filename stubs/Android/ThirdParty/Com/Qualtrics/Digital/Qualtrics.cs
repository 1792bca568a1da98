// Stand-in for the Qualtrics intercept (survey) SDK: surveys are not rebuilt; calls are written to the trace and no intercept passes.
using System.Diagnostics;
using Android.Content;
using Android.Runtime;

namespace Com.Qualtrics.Digital
{
    public partial class Qualtrics : Java.Lang.Object
    {
        private static readonly Qualtrics _instance = new Qualtrics();

        public Properties Properties { get; } = new Properties();

        public static Qualtrics Instance() => _instance;

        public void InitializeProject(string brandId, string projectId, Context context, IQualtricsProjectInitializationCallback callback)
        {
            Trace.TraceInformation("Qualtrics.InitializeProject {0} {1}", brandId, projectId);
            // Calls back at once with an empty map, whereas the Qualtrics SDK first loads the
            // project's intercepts and calls back later with a result for each.
            callback.Run(new Dictionary<string, InitializationResult>());
        }

        public void EvaluateProject(IQualtricsProjectEvaluationCallback callback)
        {
            Trace.TraceInformation("Qualtrics.EvaluateProject");
            callback.Run(new Dictionary<string, TargetingResult>());
        }

        public void EvaluateIntercept(string interceptID, IQualtricsCallback callback)
        {
            Trace.TraceInformation("Qualtrics.EvaluateIntercept {0}", interceptID);
            callback.Run(new TargetingResult(interceptID));
        }

        public bool DisplayIntercept(Context context, string interceptID)
        {
            Trace.TraceInformation("Qualtrics.DisplayIntercept {0}", interceptID);
            // Always false here, so no intercept ever shows; the SDK shows the intercept and
            // returns true.
            return false;
        }
    }

    public partial class Properties : Java.Lang.Object
    {
        public void SetString(string key, string value) => Trace.TraceInformation("Qualtrics.Properties.SetString {0}={1}", key, value);
    }

    public partial class InitializationResult : Java.Lang.Object
    {
        private InitializationResult()
        {
        }

        public bool Passed() => false;
    }

    public partial class TargetingResult : Java.Lang.Object
    {
        internal TargetingResult(string interceptID)
        {
            InterceptID = interceptID;
        }

        public string InterceptID { get; }

        public bool Passed() => false;
    }

    public partial interface IQualtricsCallback : IJavaObject
    {
        void Run(TargetingResult p0);
    }

    public partial interface IQualtricsProjectEvaluationCallback : IJavaObject
    {
        void Run(IDictionary<string, TargetingResult> p0);
    }

    public partial interface IQualtricsProjectInitializationCallback : IJavaObject
    {
        void Run(IDictionary<string, InitializationResult> p0);
    }
}
