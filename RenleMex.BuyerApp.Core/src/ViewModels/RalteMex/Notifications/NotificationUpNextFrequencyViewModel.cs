/*
 * Runs the picker for how many lots ahead an up-next notification fires. The constructor builds
 * the three options and marks the one matching IUserService.UpNextNotificationsLotsAway. A tap
 * re-registers for notifications with the chosen count, and the selection moves only after that
 * call succeeds, which also writes the new count back to the user service. The view-assigned
 * Listener is told of success or failure, and both outcomes are logged to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications
{
    public class NotificationUpNextFrequencyViewModel : ViewModelBase
    {
        const string NotificationUpNextFrequencyScreenName = "Notifications_alert_frequency";
        const string FrequencyOptionSelectedActionName = "options_selected";
        const string FrequencyOptionSelectedErrorActionName = "error";
        const string EventInfoKey = "Label";
        const string ErrorInfoKey = "Error";

        private readonly IUserService _userService;
        private readonly IAnalyticsLogger _analyticsLogger;
        private NotificationFrequencyOptionViewModel _selectedFrequencyOption;
        private bool _selectionChangeInProgress;

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(NotificationUpNextFrequencyScreenName);
        }

        private void LogNotificationSelectedOptionAction()
        {
            // Reads the option just assigned, so it must run after OnItemTapped updates
            // SelectedFrequencyOption.
            var eventInfo = new Dictionary<string, string>
            {
                [EventInfoKey] = SelectedFrequencyOption.FrequencyOptionValue.ToString()
            };

            _analyticsLogger.LogAction(FrequencyOptionSelectedActionName , eventInfo);
        }

        private void LogNotificationSelectedFailure()
        {
            var eventInfo = new Dictionary<string, string>
            {
                [ErrorInfoKey] = "Up next frequency selection request"
            };

            _analyticsLogger.LogAction(FrequencyOptionSelectedErrorActionName, eventInfo);
        }

        public NotificationUpNextFrequencyViewModel(IUserService userService, IAnalyticsLogger analyticsLogger)
        {
            _userService = userService;
            _analyticsLogger = analyticsLogger;

            FrequencyOptions = new SmartObservableCollection<NotificationFrequencyOptionViewModel>
            {
                NotificationFrequencyOptionViewModel.FiveLots(),
                NotificationFrequencyOptionViewModel.TenLots(),
                NotificationFrequencyOptionViewModel.FifteenLots()
            };

            // If the stored count matches no option, for example 0, FirstOrDefault gives null,
            // nothing is marked and the setter leaves the stored count alone; a stored 10 marks
            // the ten-lots row and writes 10 back unchanged.
            SelectedFrequencyOption = FrequencyOptions.FirstOrDefault(option => option.FrequencyOptionValue == _userService.UpNextNotificationsLotsAway);
            // The async lambda starts OnItemTapped without the command waiting for it to finish.
            ItemTappedCommand = new RelayCommand<NotificationFrequencyOptionViewModel>(async item => await OnItemTapped(item));
        }


        public string Title => AppResources.NotificationUpNextFrequencyTitle;
        public string HeaderTitle => AppResources.NotificationUpNextFrequencyHeaderTitle;

        public string LoadingTitle => AppResources.LoadingHomeScreen;
        public string LoadingText => AppResources.NotificationsFrequencyLoadingText;
        public string SnackbarMessageSuccessful => AppResources.NotificationsFrequencySuccessMessage;
        public string SnackbarMessageFailure => AppResources.NotificationsFrequencyErrorMessage;

        public bool SelectionInProgress
        {
            get => _selectionChangeInProgress;
            set => Set(ref _selectionChangeInProgress, value);
        }

        public SmartObservableCollection<NotificationFrequencyOptionViewModel> FrequencyOptions { get; }
        public RelayCommand<NotificationFrequencyOptionViewModel> ItemTappedCommand { get; }

        private NotificationFrequencyOptionViewModel SelectedFrequencyOption
        {
            get => _selectedFrequencyOption;
            set
            {
                // Clears the old row before storing the new one so at most one option shows as
                // selected; picking the same option again sets it false and then true.
                if (_selectedFrequencyOption != null) _selectedFrequencyOption.IsSelected = false;
                _selectedFrequencyOption = value;

                if (_selectedFrequencyOption != null)
                {
                    _selectedFrequencyOption.IsSelected = true;
                    // Keeps the user service's stored count in step with the visible selection; a
                    // null value leaves the stored count as it was.
                    _userService.UpNextNotificationsLotsAway = _selectedFrequencyOption.FrequencyOptionValue;
                }
            }
        }

        public ISelectionChangedListener Listener { get; set; }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private async Task  OnItemTapped(NotificationFrequencyOptionViewModel option)
        {
            // Raised before the request so the view can show its loading state, and cleared on
            // both the success and failure paths.
            SelectionInProgress = true;
            try
            {
                await _userService.RegisterForNotificationsAsync(option.FrequencyOptionValue);
                // Moves the selection only once the server has accepted the new count; on failure
                // the previous option stays marked.
                SelectedFrequencyOption = option;
                SelectionInProgress = false;
                Listener.OnSelectionChangeSuccessful();
                LogNotificationSelectedOptionAction();
            }
            catch
            {
                SelectionInProgress = false;
                Listener.OnSelectionChangeFailed();
                LogNotificationSelectedFailure();
            }
        }

        public interface ISelectionChangedListener
        {
            void OnSelectionChangeSuccessful();
            void OnSelectionChangeFailed();
        }
    }
}
