/*
 * Wraps another IAnalyticsLogger and adds extra parameters to every state and action event before
 * forwarding it. Each call evaluates the DefaultParameters functions afresh, places the caller's
 * parameters on top, and adds screen keys taken from the states logged so far. LogState moves that
 * history along, so the order of its calls decides what later actions report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.Analytics
{
    public class GlobalParametersAnalyticsLogger : IAnalyticsLogger
    {
        private IAnalyticsLogger _logger;
        
        /// <summary>
        /// Values are functions, so each log call reads them again. A default is dropped when the
        /// caller passes the same key.
        /// </summary>
        public Dictionary<string, Func<string>> DefaultParameters { get; } = new ();

        public GlobalParametersAnalyticsLogger(IAnalyticsLogger logger)
        {
            _logger = logger;
        }

        public const string AnalyticsIdKey = "AAID";
        public const string RoleKey = "role";
        public const string CardColourKey = "card_colour";
        public const string SsoIdKey = "sso_id";
        public const string CasNumberKey = "cas_number";
        public const string CurrentStateKey = "current_state";
        public const string PreviousStateKey = "previous_state";
        public const string NotificationAction = "Notification";

        private string? _currentState;
        private string? _previousState;

        public string? PreviousState
        {
            get => _previousState;
            set => _previousState = value;
        }

        /// <summary>
        /// Sends previous_state set to the state logged before it. For example, LogState("Home")
        /// then LogState("Search") sends previous_state=Home on the second call.
        /// </summary>
        public void LogState(string stateName, Dictionary<string, string>? parameters = null)
        {
            var finalParameters = FilterNullsAndAddGlobalParameters(parameters);
            
            if (!string.IsNullOrEmpty(_currentState)) 
            {
                finalParameters[PreviousStateKey] = _currentState;
            }
            
            _logger.LogState(stateName, finalParameters);

            _previousState = _currentState;
            _currentState = stateName;
        }

        /// <summary>
        /// Leaves the state history unchanged. The state keys are added only after some state has
        /// been logged.
        /// </summary>
        public void LogAction(string actionName, Dictionary<string, string>? parameters = null, bool overrideCurrentAsPrevious = false)
        {
            var finalParameters = FilterNullsAndAddGlobalParameters(parameters);
            
            if (!string.IsNullOrEmpty(_currentState))
            {
                if (overrideCurrentAsPrevious)
                {
                    finalParameters[PreviousStateKey] = _previousState;
                }
                
                finalParameters[CurrentStateKey] = _currentState;
            }

            _logger.LogAction(actionName, finalParameters);
        }

        /// <summary>
        /// Defaults are kept only for keys the caller did not supply. For example, defaults
        /// {role=a, sso_id=b} with caller {role=c} give {sso_id=b, role=c}.
        /// </summary>
        private Dictionary<string, string> FilterNullsAndAddGlobalParameters(Dictionary<string, string>? parameters)
        {
            parameters = parameters?.FilterNullsAndEmpty() ?? new Dictionary<string, string>();
            
            return DefaultParameters.ToDictionary(p => p.Key, p => p.Value())
                .FilterNullsAndEmpty()
                .Where(p => !parameters.ContainsKey(p.Key))
                .Concat(parameters)
                .ToDictionary(pair => pair.Key, pair => pair.Value!);
        }
    }
}
