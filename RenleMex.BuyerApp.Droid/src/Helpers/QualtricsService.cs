/*
 * Connects the shared campaign feedback flow in BaseCampaignService to the Qualtrics SDK through
 * one lazily created instance. The current activity is held weakly and used both to initialize the
 * project and to display intercepts. Callback-based SDK calls are turned into awaitable tasks with
 * TaskCompletionSource. Initialization reports whether the site-wide intercept passed, and project
 * evaluation reports whether a campaign was shown. Static feedback evaluation returns at once and
 * displays its intercept later, from the callback.
 */
using Android.OS;
using Com.Qualtrics.Digital;
using RenleMex.BuyerApp.Core.Feedback;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Linq;
using AndroidX.AppCompat.App;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public class QualtricsService : BaseCampaignService
    {
        const string SiteWideStaticFeedbackInterceptId = "SI_INTERCEPT_ID_PLACEHOLDER";

        TaskCompletionSource<bool> _initilizationResult;
        /// <summary>
        /// Lazy's default mode creates the single instance only once, even if several threads ask
        /// for it at the same time.
        /// </summary>
        static readonly Lazy<QualtricsService> _current = new Lazy<QualtricsService>(() => new QualtricsService());

        /// <summary>
        /// A weak reference lets the activity be collected; the getter returns null when nothing is
        /// attached or the activity is gone.
        /// </summary>
        WeakReference<AppCompatActivity> _activityReference = new WeakReference<AppCompatActivity>(null);

        public static QualtricsService Current => _current.Value;

        public AppCompatActivity Activity
        {
            get
            {
                _activityReference.TryGetTarget(out AppCompatActivity activity);
                return activity;
            }
            
            set { _activityReference = new WeakReference<AppCompatActivity>(value); }
        }

        public void AttachActivity(AppCompatActivity activity)
        {
            _activityReference = new WeakReference<AppCompatActivity>(activity);
        }

        public override async Task<bool> PlatformInitialize(string brandId, string projectId)
        {
            // Each call makes a new source, and OnInitializationCompleted completes whichever
            // source is in the field when the SDK calls back.
            _initilizationResult = new TaskCompletionSource<bool>();
            Qualtrics.Instance().InitializeProject(brandId, projectId, Activity, new QualtricsInitializationCallback(OnInitializationCompleted));

            return await _initilizationResult.Task;
        }

        public override async Task EvaluateCampaignImplementation()
        {
            var src = new TaskCompletionSource<bool>();
            
            Qualtrics.Instance().EvaluateProject(new QualtricsProjectEvaluationCallback((results) => OnProjectEvaluated(results, src)));
            await src.Task;
        }

        public override void EvaluateStaticFeedbackCampaignImplementation()
        {
            Qualtrics.Instance().EvaluateIntercept(SiteWideStaticFeedbackInterceptId, new QualtricsCallback((results) => OnStaticFeedbackInterceptEvaluated(results)));
        }

        public override void SetCustomProperty(string key, string value)
        {
            Qualtrics.Instance().Properties.SetString(key, value);
        }

        void OnInitializationCompleted(IDictionary<string, InitializationResult> results)
        {
            var hasPassed = false;
            // A missing key or a null result leaves hasPassed false.
            if (results.ContainsKey(SiteWideStaticFeedbackInterceptId))
            {
                hasPassed = results[SiteWideStaticFeedbackInterceptId]?.Passed() ?? false;
            }

            _initilizationResult.SetResult(hasPassed);
        }

        void OnProjectEvaluated(IDictionary<string, TargetingResult> results, TaskCompletionSource<bool> taskCompletionSource)
        {
            foreach (var key in results.Keys)
            {
                // Keys are checked in dictionary order, and the first passing campaign is
                // displayed when an activity is attached. For example, with A failing and B
                // passing, B is shown and the task gets true; if no key qualifies, it gets false.
                if (!NonCampaignKeys.Contains(key) && results[key].Passed() && Activity != null)
                {
                    Qualtrics.Instance().DisplayIntercept(Activity, key);
                    taskCompletionSource.SetResult(true);
                    return;
                }
            }

            taskCompletionSource.SetResult(false);
        }

        void OnStaticFeedbackInterceptEvaluated(TargetingResult targetingResult)
        {
            if (targetingResult.Passed())
            {
                Qualtrics.Instance().DisplayIntercept(Activity, targetingResult.InterceptID);
            }
        }
    }
}
