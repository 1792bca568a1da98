/*
 * Wraps one claim task group for binding. UpdateTaskGroup swaps in the group and the expansion
 * flag. The title, status, display type, overlay and delimiter properties are recomputed from that
 * group on every read. Child task view models are rebuilt each time Tasks is read, and they report
 * action taps back here; email and call actions are then routed to the listener. The listener is
 * held weakly, so callbacks are silently skipped once it has been collected. The expand/collapse
 * command asks the listener to toggle, and it is disabled while the group's task list exists but
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims
{
    #region --- Interface ---
    public class ClaimTaskGroupViewModel : ViewModelBase, ClaimTaskViewModel.IClaimTaskViewModelListener
    {
        /// <summary>
        /// Held as a weak reference so this view model does not keep its listener alive.
        /// </summary>
        private WeakReference<IClaimTaskGroupViewModelListener> _listenerReference;

        public enum ClaimTaskGroupTypeViewModel
        {
            Default,
            ContactRequired,
            Completed,
            Rejected,
            ATG,
            Info,
            OnHold,
            TDR
        }

        ClaimTaskGroup _claimTaskGroup;
        bool _isExpanded;

        public ClaimTaskGroupViewModel(IClaimTaskGroupViewModelListener listener)
        {
            _listenerReference = new WeakReference<IClaimTaskGroupViewModelListener>(listener);
            // The command does not toggle anything itself. It hands this group to the listener,
            // and it can run only while ShouldDisplayOverlay is false.
            OnExpandCollapseButtonCommand = new RelayCommand(()=>Listener?.OnExpandCollapse(this), ()=>!ShouldDisplayOverlay);
        }

        #endregion

        #region --- UI Bindable Properties ---

        public ClaimTaskGroup TaskGroup
        {
            get => _claimTaskGroup;
            private set => Set(ref _claimTaskGroup, value);
        }

        public ClaimTaskGroupTypeViewModel TaskGroupTypeVM => GetClaimTaskGroupType();

        /// <summary>
        /// Each read creates new ClaimTaskViewModel instances. Each one carries the group's type
        /// and completion status and uses this object as its listener. The result is null when the
        /// group or its task list is null.
        /// </summary>
        public List<ClaimTaskViewModel> Tasks => TaskGroup?.Tasks?.Select(task => new ClaimTaskViewModel(task, TaskGroup.TaskGroupType, TaskGroup.CompletionStatus, this)).ToList();

        public string TaskGroupTitle => TaskGroup?.Name;

        public ClaimTaskGroupCompletionStatus? ProgressStatus => TaskGroup?.CompletionStatus;

        public bool ShouldDisplayTaskDelimitator => GetTaskDelimitatorVisibility();

        /// <summary>
        /// The comparison with false makes a null group or a null task list give false. For
        /// example, a null TaskGroup gives null == false, which is false. An empty list gives true,
        /// and a list with one task gives false.
        /// </summary>
        public bool ShouldDisplayOverlay => TaskGroup?.Tasks?.Any() == false;

        public bool IsExpanded
        {
            get => _isExpanded;
            // ShouldDisplayTaskDelimitator is derived from IsExpanded, so its change is raised
            // here as well.
            set
            {
                Set(ref _isExpanded, value);
                RaisePropertyChanged(nameof(ShouldDisplayTaskDelimitator));
            }
        }

        public RelayCommand OnExpandCollapseButtonCommand { get; }

        #endregion

        /// <summary>
        /// Gives null once the weakly held listener has been collected, which is why every use goes
        /// through ?.
        /// </summary>
        IClaimTaskGroupViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        public interface IClaimTaskGroupViewModelListener
        {
            void OnNavigateToMail(string emailAddress);
            void OnNavigateToPhone(string phoneNumber);
            void OnExpandCollapse(ClaimTaskGroupViewModel claimTaskGroupViewModel);
        }

        public void OnActionButtonTapped(ClaimTaskViewModel taskCell)
        {
            // Contact types other than Email and Call do nothing. The cell's ContactRequiredAction
            // is passed on as the address or the number.
            switch (taskCell.ContactType)
            {
                case ClaimTaskType.Email:
                    Listener?.OnNavigateToMail(taskCell.ContactRequiredAction);
                    break;
                case ClaimTaskType.Call:
                    Listener?.OnNavigateToPhone(taskCell.ContactRequiredAction);
                    break;
            }
        }

        internal void UpdateTaskGroup(ClaimTaskGroup taskGroup, bool isExpanded)
        {
            // Writing the backing field bypasses the IsExpanded setter, so no change event fires
            // for IsExpanded or for the delimiter. The new flag is in place before TaskGroup
            // raises its own change.
            _isExpanded = isExpanded;
            TaskGroup = taskGroup;
        }

        /// <summary>
        /// With no group the delimiter shows. A group whose TaskGroupType is Rejected never shows
        /// it, whether expanded or not. Any other group shows it only while collapsed.
        /// </summary>
        bool GetTaskDelimitatorVisibility()
        {
            if (TaskGroup != null)
            {
                // do not show delimitator for rejected task
                if (TaskGroup.TaskGroupType == ClaimTaskGroupType.Rejected)
                {
                    return false;
                }
                return !IsExpanded;
            }
            return true;
        }

        /// <summary>
        /// Maps CompletionStatus only. InProgress, Open, a null status and any unlisted value all
        /// become Default, so ATG, Info, OnHold and TDR are never produced by this method.
        /// </summary>
        ClaimTaskGroupTypeViewModel GetClaimTaskGroupType()
        {
            if (TaskGroup?.CompletionStatus == null)
            {
                return ClaimTaskGroupTypeViewModel.Default;
            }
            switch (TaskGroup.CompletionStatus)
            {
                case ClaimTaskGroupCompletionStatus.InProgress:
                    return ClaimTaskGroupTypeViewModel.Default;
                case ClaimTaskGroupCompletionStatus.Open:
                    return ClaimTaskGroupTypeViewModel.Default;
                case ClaimTaskGroupCompletionStatus.ContactRequired:
                    return ClaimTaskGroupTypeViewModel.ContactRequired;
                case ClaimTaskGroupCompletionStatus.Completed:
                    return ClaimTaskGroupTypeViewModel.Completed;
                case ClaimTaskGroupCompletionStatus.Rejected:
                    return ClaimTaskGroupTypeViewModel.Rejected;
                default:
                    return ClaimTaskGroupTypeViewModel.Default;
            }
        }
    }
}
