/*
 * Backs one collapsible location header in a list of collections. Its section title combines the
 * location name with a vehicle count. Its select command exists only when a callback is given; it
 * logs an expand or collapse analytics event, then passes the location name to that callback.
 * IsEnabled, HasSelections and IsExpanded are set from outside and decide whether the command can
 * run and which event is logged.
 */
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionLocationGroupViewModel : ViewModelBase
    {
        public const string CollectionBranchNameKey = "collection-branch";
        public const string DeliveryBranchNameKey = "delivery-branch";
        private const string LocationExpandActionName = "expand";
        private const string LocationCollapseActionName = "collapse";

        private Action<string> _groupSelectedAction;
        private IAnalyticsLogger _analyticsLogger;
        private bool _isEnabled = true;
        private bool _hasSelections;
        private bool _isExpanded;
        private int _vehiclesNumber;
        /// <summary>
        /// Used as the key of each analytics entry, with LocationName as its value.
        /// </summary>
        private string BranchName { get; }

        private void LogLocationExpanded()
        {
            var data = new Dictionary<string, string>
            {
                { BranchName, LocationName }
            };

            _analyticsLogger.LogAction(LocationExpandActionName, data);
        }

        private void LogLocationCollapsed()
        {
            var data = new Dictionary<string, string>
            {
                { BranchName, LocationName }
            };

            _analyticsLogger.LogAction(LocationCollapseActionName, data);
        }

        public CollectionLocationGroupViewModel(IAnalyticsLogger analyticsLogger, string locationName, int vehiclesNumber, string branchName, Action<string> groupSelectedAction = null)
        {
            _analyticsLogger = analyticsLogger;
            LocationName = locationName;
            _vehiclesNumber = vehiclesNumber;
            BranchName = branchName;
            if (groupSelectedAction != null)
            {
                // Without a callback, GroupSelectedCommand stays null. When a callback is given,
                // the command can run only while the group is enabled and has no selections.
                GroupSelectedCommand = new RelayCommand(OnGroupSelected, () => IsEnabled && !HasSelections);
                _groupSelectedAction = groupSelectedAction;
            }
        }

        public RelayCommand GroupSelectedCommand { get; }

        public string LocationName { get; }

        public string LocationSectionTitle
        {
            get
            {
                // For example, 1 gives "Name - " plus the singular text with no number, while 3
                // gives "Name - 3 " plus the plural text. A count of 0 also takes the plural form.
                if (_vehiclesNumber == 1)
                {
                    return $"{LocationName} - {AppResources.VehiclesSingularText}";
                }
                else
                {
                    return $"{LocationName} - {_vehiclesNumber} {AppResources.VehiclesPluralText}";
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        public bool HasSelections
        {
            get => _hasSelections;
            set => Set(ref _hasSelections, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        private void OnGroupSelected()
        {
            // IsExpanded is read before the callback and is not changed here, so a tap on an
            // expanded group logs collapse and a tap on a collapsed group logs expand.
            if (IsExpanded)
            {
                LogLocationCollapsed();
            }
            else
            {
                LogLocationExpanded();
            }

            _groupSelectedAction?.Invoke(LocationName);
        }
    }
}
