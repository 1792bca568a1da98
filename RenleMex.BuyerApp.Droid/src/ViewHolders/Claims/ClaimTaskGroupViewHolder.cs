/*
 * Builds and binds one claim task group row. It inflates the group layout, then shows the title,
 * status icon, inactive overlay and a nested list of task rows under a section that can be
 * toggled. Bind(viewModel) detaches the earlier bindings and click commands first. The TaskGroup
 * binding rebuilds the row's contents, and the IsExpanded binding animates the arrow and switches
 * the section's visibility. The title and the toggle button both fire the same expand/collapse
 * command, so the view model holds the expanded state and this class only shows it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Transitions;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Claims
{
    /// <summary>
    /// This is not a RecyclerView holder. It owns a RootView that it inflates itself, and the
    /// caller adds that view to a parent.
    /// </summary>
    public class ClaimTaskGroupViewHolder
    {
        ClaimTaskGroupViewModel _viewModel;

        private ViewGroup _contentView;

        private ImageView _taskGroupIcon;
        private ImageButton _taskGroupToggleButton;
        private TextView _taskGroupTitle;
        private LinearLayout _taskSectionLayout;
        private View _delimitatorView;

        private View _overlayView;

        readonly List<Binding> _bindings = new List<Binding>();
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public ClaimTaskGroupViewHolder(ViewGroup parent)
        {
            // The parent is passed so the row gets its layout params, but attachToRoot is false,
            // so adding RootView is left to the caller.
            RootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemClaimTaskGroup, parent, false);

            _contentView = RootView.FindViewById<ConstraintLayout>(Resource.Id.constraintLayout);

            _taskSectionLayout = RootView.FindViewById<LinearLayout>(Resource.Id.taskSectionLayout);

            _taskGroupIcon = RootView.FindViewById<ImageView>(Resource.Id.taskGroupIconImageView);
            _taskGroupToggleButton = RootView.FindViewById<ImageButton>(Resource.Id.taskGroupSectionToggleButton);
            _taskGroupTitle = RootView.FindViewById<TextView>(Resource.Id.taskGroupTitle);
            _delimitatorView = RootView.FindViewById<View>(Resource.Id.delimiterView);

            _overlayView = RootView.FindViewById<View>(Resource.Id.incativeTaskGroupOverlayView);

            // This handler is subscribed once in the constructor, unlike the click commands, which
            // are attached on every Bind.
            _taskGroupIcon.Click += OnGroupIconClicked;
        }
        public View RootView { get; set; }

        /// <summary>
        /// Returns null while RootView is unset.
        /// </summary>
        Context Context => RootView?.Context;

        public void Bind(ClaimTaskGroupViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        void Bind()
        {
            // The arrow is set straight to its angle here, so a row that is reused does not
            // animate into its current state.
            _taskGroupToggleButton.Rotation = _viewModel.IsExpanded ? 180 : 0;

            _bindings.Add(this.SetBinding(() => _viewModel.TaskGroup).WhenSourceChanges(HandleTaskGroupUpdate));
            // Changes of IsExpanded go to UpdateExpandState, the only path that animates the arrow
            // and the section's bounds.
            _bindings.Add(this.SetBinding(() => _viewModel.IsExpanded).WhenSourceChanges(UpdateExpandState));

            _eventToCommandInfo.Add(_taskGroupTitle.SetDetachableClickCommand(_viewModel.OnExpandCollapseButtonCommand));
            _eventToCommandInfo.Add(_taskGroupToggleButton.SetDetachableClickCommand(_viewModel.OnExpandCollapseButtonCommand));
        }

        void HandleTaskGroupUpdate()
        {
            _taskGroupTitle.Text = _viewModel.TaskGroupTitle;

            _taskGroupIcon.SetImageResource(_viewModel.TaskGroupTypeVM.GetStatusIcon(Context));

            _overlayView.Visibility = _viewModel.ShouldDisplayOverlay ? ViewStates.Visible : ViewStates.Gone;

            // Each call removes the rows already present, then inflates and adds a fresh row per
            // task, so running it again for the same layout does not add further rows.
            _taskSectionLayout.RemoveAllViews();
            if(_viewModel.Tasks is not null)
            {
                int taskCounter = 0;
                // Creates one ClaimTaskViewHolder per task, adds its root to the section and then
                // binds it. A null Tasks leaves the section empty.
                while(taskCounter < _viewModel.Tasks.Count)
                {
                    ClaimTaskViewHolder claimTaskHolder = new(_taskSectionLayout);
                    _taskSectionLayout.AddView(claimTaskHolder.RootView);

                    claimTaskHolder.Bind(_viewModel.Tasks[taskCounter]);

                    taskCounter++;
                }
            }

            // The expanded state is applied here without animation, unlike in UpdateExpandState.
            _taskGroupToggleButton.Rotation = _viewModel.IsExpanded ? 180 : 0;
            _taskSectionLayout.Visibility = _viewModel.IsExpanded ? ViewStates.Visible : ViewStates.Gone;
            _delimitatorView.Visibility = _viewModel.ShouldDisplayTaskDelimitator ? ViewStates.Visible : ViewStates.Gone;
        }

        void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        void UpdateExpandState()
        {
            _taskSectionLayout.Visibility = _viewModel.IsExpanded ? ViewStates.Visible : ViewStates.Gone;
            _delimitatorView.Visibility = _viewModel.ShouldDisplayTaskDelimitator ? ViewStates.Visible : ViewStates.Gone;

            var rotation = _viewModel.IsExpanded ? 180 : 0;

            // ClearAnimation stops an earlier rotation that is still running, before the arrow
            // animates to 180 degrees when expanded or 0 when collapsed.
            _taskGroupToggleButton.ClearAnimation();
            _taskGroupToggleButton.Animate().Rotation(rotation).Start();

            // The visibility switches above have not been laid out yet, so ChangeBounds animates
            // the resulting size change on the next layout pass of _contentView.
            TransitionManager.BeginDelayedTransition(_contentView, new ChangeBounds());
        }

        void OnGroupIconClicked(object sender, EventArgs e)
        {
            Console.WriteLine();
        }
    }
}
