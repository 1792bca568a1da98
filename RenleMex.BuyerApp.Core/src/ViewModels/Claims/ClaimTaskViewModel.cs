/*
 * Wraps one claim task for display, exposing its subject, date, descriptions and contact action as
 * text and flags that are recomputed from the wrapped task on every read. The group type and
 * completion status are used only to pick the task-type view model. Tapping the contact action
 * runs ContactRequiredCommand, which reports the tap to a weakly held listener, so nothing happens
 * once that listener has been collected.
 */
using System;
using System.Globalization;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims
{
    public class ClaimTaskViewModel
    {
        public interface IClaimTaskViewModelListener
        {
            void OnActionButtonTapped(ClaimTaskViewModel viewModel);
        }

        private const string DateFormat = "dd/MM/yy";
        /// <summary>
        /// Weak so this view model does not keep its listener alive; Listener yields null once the
        /// target is gone.
        /// </summary>
        private readonly WeakReference<IClaimTaskViewModelListener> _listenerReference;
        private CaseTask _claimTask;
        private ClaimTaskGroupType _taskGroupType;
        private ClaimTaskGroupCompletionStatus _taskGroupCompletionStatus;

        public ClaimTaskViewModel(CaseTask claimTask, ClaimTaskGroupType taskGroupType, ClaimTaskGroupCompletionStatus taskGroupCompletionStatus, IClaimTaskViewModelListener listener)
        {
            _claimTask = claimTask;
            _taskGroupType = taskGroupType;
            _taskGroupCompletionStatus = taskGroupCompletionStatus;
            _listenerReference = new WeakReference<IClaimTaskViewModelListener>(listener);
            ContactRequiredCommand = new RelayCommand(OnContactRequiredTapped);
        }

        public ClaimCellViewModel.ClaimTaskTypeViewModel TaskTypeVM => _claimTask.GetClaimCardTaskType(_taskGroupType, _taskGroupCompletionStatus);
        public string TaskTitle => _claimTask.Subject;
        /// <summary>
        /// Two-digit day, month and year with slashes, formatted in the invariant culture so the
        /// text does not change with the device locale.
        /// </summary>
        public string TaskDate => _claimTask.CreatedOn.ToString(DateFormat, CultureInfo.InvariantCulture);
        public string PrimaryDescription => _claimTask.Descriptions.Primary;
        public string SecondaryDescription => _claimTask.Descriptions.Secondary;
        public string ContactRequiredAction => _claimTask.Contact?.Action;
        public string ContactRequiredActionTitle => _claimTask.Contact?.Label;
        /// <summary>
        /// With no contact on the task, this falls back to the default (zero) value of
        /// ClaimTaskType.
        /// </summary>
        public ClaimTaskType ContactType => _claimTask.Contact?.TaskType ?? default;
        public bool ShouldDisplayDescriptionSection => !_claimTask.IsClosed;
        /// <summary>
        /// An empty or null secondary description hides its row without hiding the primary one.
        /// </summary>
        public bool ShouldDisplaySecondaryDescription => !string.IsNullOrEmpty(_claimTask.Descriptions.Secondary);
        public bool ShouldDisplayContactAction => !string.IsNullOrEmpty(_claimTask.Contact?.Label);
        public RelayCommand ContactRequiredCommand { get; }

        private IClaimTaskViewModelListener Listener
        {
            get
            {
                // TryGetTarget leaves listener null when the target has been collected, and that
                // null is returned.
                _listenerReference.TryGetTarget(out IClaimTaskViewModelListener listener);
                return listener;
            }
        }

        private void OnContactRequiredTapped()
        {
            Listener?.OnActionButtonTapped(this);
        }
    }
}
