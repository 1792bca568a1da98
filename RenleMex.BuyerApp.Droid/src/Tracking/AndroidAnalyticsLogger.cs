/*
 * Forwards screen states and user actions to the ACPCore tracking calls, passing names and
 * parameters through unchanged: LogState maps to TrackState and LogAction to TrackAction.
 */
using System.Collections.Generic;
using Android.Content;
using Com.Adobe.Marketing.Mobile;

namespace RenleMex.BuyerApp.Droid.Tracking
{
    public class AndroidAnalyticsLogger : RenleMex.BuyerApp.Core.Analytics.IAnalyticsLogger
    {
        public string PreviousState { get; set; }

        public void LogState(string stateName, Dictionary<string, string> parameters)
        {
            ACPCore.TrackState(stateName, parameters);
        }

        public void LogAction(string actionName, Dictionary<string, string> parameters, bool shouldLogPreviousState = false)
        {
            ACPCore.TrackAction(actionName, parameters);
        }
    }
}
