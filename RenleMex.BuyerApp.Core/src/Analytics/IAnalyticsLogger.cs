/*
 * Contract for sending state and action events with optional string parameters, plus a settable
 * previous-state name.
 */
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Analytics
{
    public interface IAnalyticsLogger
    {
        string? PreviousState { get; set; }
        void LogState(string stateName, Dictionary<string, string>? parameters = null);
        void LogAction(string actionName, Dictionary<string, string>? parameters = null, bool overrideCurrentAsPrevious = false);
    }
}
