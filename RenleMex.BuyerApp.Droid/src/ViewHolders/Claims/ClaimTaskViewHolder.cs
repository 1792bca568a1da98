/*
 * Inflates and fills one claim task row: title, date, a primary description rendered from HTML, an
 * optional secondary description, status colours, and an action button whose behaviour depends on
 * the task's contact type. The group holder creates one of these per task and binds it right after
 * adding its root to the section layout.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Claims
{
    public class ClaimTaskViewHolder
    {
        ClaimTaskViewModel _viewModel;

        private ViewGroup _taskLayout;
        private View _taskDelimitator;

        private TextView _taskTitle;
        private TextView _taskDate;

        private ViewGroup _taskDescriptionSection;
        private TextView _taskPrimaryDescription;
        private TextView _taskSecondaryDescription;
        private TextView _taskActionButton;

        /// <summary>
        /// Holds the click command registration for the action button, which is added only for the
        /// LinkToPage and UploadDocument contact types.
        /// </summary>
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public ClaimTaskViewHolder(LinearLayout parent)
        {
            // The parent supplies context and layout params only. attachToRoot is false, so the
            // group holder adds RootView itself.
            RootView =  LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemClaimTask, parent, false);

            _taskLayout = RootView.FindViewById<ViewGroup>(Resource.Id.claimTaskCell);

            _taskDescriptionSection = RootView.FindViewById<ViewGroup>(Resource.Id.sectionDescriptionLayout);
            _taskDelimitator = RootView.FindViewById<View>(Resource.Id.delimiterView);

            _taskTitle = RootView.FindViewById<TextView>(Resource.Id.taskTitleTextView);
            _taskDate = RootView.FindViewById<TextView>(Resource.Id.claimDateTextView);

            _taskPrimaryDescription = RootView.FindViewById<TextView>(Resource.Id.primaryDescriptionTextView);
            _taskSecondaryDescription = RootView.FindViewById<TextView>(Resource.Id.secondaryDescriptionTextView);

            _taskActionButton = RootView.FindViewById<TextView>(Resource.Id.contactSupportButton);
        }
        public View RootView { get; set; }

        /// <summary>
        /// Returns null while RootView is unset. It is passed to the helpers that resolve the
        /// drawable and separator colour.
        /// </summary>
        Context Context => RootView?.Context;

        public void Bind(ClaimTaskViewModel viewModel)
        {
            _viewModel = viewModel;

            _taskTitle.Text = _viewModel.TaskTitle;
            _taskDate.Text = _viewModel.TaskDate;

            // Status colours are applied only when the description section is shown. Otherwise the
            // row keeps the background from its inflated layout.
            ConfigureStatusColors();
            _taskDescriptionSection.Visibility = _viewModel.ShouldDisplayDescriptionSection ? ViewStates.Visible : ViewStates.Gone;

            _taskSecondaryDescription.Visibility = _viewModel.ShouldDisplaySecondaryDescription ? ViewStates.Visible : ViewStates.Gone;
            _taskActionButton.Visibility = _viewModel.ShouldDisplayContactAction ? ViewStates.Visible : ViewStates.Gone;

            // The primary description is parsed as HTML, so its markup renders as styled text. The
            // secondary description is set as plain text.
            _taskPrimaryDescription.TextFormatted = HtmlCompat.FromHtml(_viewModel.PrimaryDescription);
            _taskSecondaryDescription.Text = _viewModel.SecondaryDescription;

            ConfigureCtaButton();

        }

        private void ConfigureCtaButton()
        {
            _taskActionButton.Text = _viewModel.ContactRequiredActionTitle;

            // Only the start drawable comes from the contact type. The three nulls leave the top,
            // end and bottom drawables empty.
            _taskActionButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(
                                        _viewModel.ContactType.GetActionDrawableStart(Context),
                                        null, null, null);

            // Email and Call open through a link on the button text, while LinkToPage and
            // UploadDocument run a command. Any other contact type gets text and icon but no
            // action.
            if(_viewModel.ContactType == ClaimTaskType.Email || _viewModel.ContactType == ClaimTaskType.Call)
            {
                _taskActionButton.AddLink(_viewModel.ContactRequiredActionTitle, _viewModel.ContactRequiredAction);
            }
            if(_viewModel.ContactType == ClaimTaskType.LinkToPage || _viewModel.ContactType == ClaimTaskType.UploadDocument)
            {
                _eventToCommandInfo.Add(_taskActionButton.SetDetachableClickCommand(_viewModel.ContactRequiredCommand));
            }
        }

        private void ConfigureStatusColors()
        {
            if(_viewModel.ShouldDisplayDescriptionSection)
            {
                // The cell background and the separator colour both depend on the task's type.
                _taskLayout.SetBackgroundResource(_viewModel.TaskTypeVM.GetTaskBackgroundColor());
                _taskDelimitator.SetBackgroundColor(_viewModel.TaskTypeVM.GetSeparatorBackgroundColor(Context));
            }
        }
    }
}
