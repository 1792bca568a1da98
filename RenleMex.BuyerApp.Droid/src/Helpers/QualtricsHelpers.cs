/*
 * Wraps C# delegates in Java-side callback objects for the Qualtrics Android SDK, so that
 * initialization and targeting results come back into managed code. Each class keeps the delegate
 * it receives in its constructor. When the SDK calls Run, the class invokes that delegate with the
 * result or the per-project result dictionary, passed on unchanged.
 */
using System;
using System.Collections.Generic;
using Com.Qualtrics.Digital;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    /// <summary>
    /// Extending Java.Lang.Object lets an instance be handed to Java as an implementation of the
    /// SDK callback interface.
    /// </summary>
    public class QualtricsInitializationCallback : Java.Lang.Object, IQualtricsProjectInitializationCallback
    {
        private readonly Action<IDictionary<string, InitializationResult>> _action;

        public QualtricsInitializationCallback(Action<IDictionary<string, InitializationResult>> action)
        {
            _action = action;
        }

        public void Run(IDictionary<string, InitializationResult> results)
        {
            _action(results);
        }
    }

    public class QualtricsCallback : Java.Lang.Object, IQualtricsCallback
    {
        private Action<TargetingResult> _action;

        public QualtricsCallback(Action<TargetingResult> action)
        {
            _action = action;
        }

        public void Run(TargetingResult result)
        {
            _action(result);
        }
    }

    public class QualtricsProjectEvaluationCallback : Java.Lang.Object, IQualtricsProjectEvaluationCallback
    {
        private Action<IDictionary<string, TargetingResult>> _action;

        public QualtricsProjectEvaluationCallback(Action<IDictionary<string, TargetingResult>> action)
        {
            _action = action;
        }

        public void Run(IDictionary<string, TargetingResult> results)
        {
            _action(results);
        }
    }
}
