/*
 * A process-wide single instance that opens the version acknowledgement screen from whichever
 * activity was attached last. It keeps only a weak reference, so the activity can still be garbage
 * collected. AttachActivity has to run before ShowDialog.
 */
using System;
using Android.Content;
using AndroidX.AppCompat.App;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Droid.Activities.Startup;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public class VersionAcknowledgementDialogService : IVersionAcknowledgementDialogService
    {
        public static VersionAcknowledgementDialogService Current => _current.Value;
        /// <summary>
        /// Lazy creates the single instance the first time Current is read.
        /// </summary>
        private static readonly Lazy<VersionAcknowledgementDialogService> _current;
        /// <summary>
        /// The reference starts with no target, so calling ShowDialog before any AttachActivity
        /// throws.
        /// </summary>
        private WeakReference<AppCompatActivity> _activityReference = new WeakReference<AppCompatActivity>(null);

        static VersionAcknowledgementDialogService()
        {
            _current = new Lazy<VersionAcknowledgementDialogService>(() => new VersionAcknowledgementDialogService());
        }

        public void AttachActivity(AppCompatActivity activity)
        {
            _activityReference = new WeakReference<AppCompatActivity>(activity);
        }

        public void ShowDialog(VersionAcknowledgementInput versionAcknowledgementInput)
        {
            if (_activityReference.TryGetTarget(out var activity))
            {
                // A destroyed or finishing activity makes the call return quietly without starting
                // anything.
                if (activity.IsDestroyed || activity.IsFinishing) return;

                var intent = VersionAcknowledgementActivity.NewSingleTopIntent(activity, versionAcknowledgementInput);
                activity.StartActivity(intent);
            }
            else
            {
                // Reached when nothing was attached or the attached activity has already been
                // collected.
                throw new InvalidOperationException("Cannot show dialog because there is no activity started");
            }
        }
    }
}
