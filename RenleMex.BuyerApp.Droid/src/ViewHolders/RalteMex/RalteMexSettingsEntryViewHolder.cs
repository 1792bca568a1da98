/*
 * Builds one settings row outside any RecyclerView. The constructor inflates the entry layout
 * using the given LinearLayout without attaching it, and exposes the result as RootView for the
 * caller to add. Bind fills the icon chosen by the view model from targetValue, the title, the
 * description and a "new" badge that is shown only when IsNew is set. Tapping the row invokes the
 * view model's OnSelected action.
 */
using System;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class RalteMexSettingsEntryViewHolder
    {
        private RalteMexSettingsEntryViewModel _viewModel;

        private RelativeLayout _entryParentLayout;
        private ImageView _entryIcon;
        private TextView _entryTitleTextView;
        private TextView _entryDescriptionTextView;
        private TextView _entryNewBadge;

        public RalteMexSettingsEntryViewHolder(LinearLayout parent)
        {
            // With attachToRoot false the parent only supplies layout parameters; the row is not
            // added, so the caller has to add RootView itself.
            RootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.raltemex_settings_entry, parent, false);

            _entryParentLayout = RootView.FindViewById<RelativeLayout>(Resource.Id.RalteMexSettingsEntryParentLayout);
            _entryIcon = RootView.FindViewById<ImageView>(Resource.Id.RalteMexSettingsEntryIcon);
            _entryTitleTextView = RootView.FindViewById<TextView>(Resource.Id.RalteMexSettingsEntryTitle);
            _entryDescriptionTextView = RootView.FindViewById<TextView>(Resource.Id.RalteMexSettingsEntryDescription);
            _entryNewBadge = RootView.FindViewById<TextView>(Resource.Id.RalteMexSettingsEntryBadge);

            _entryParentLayout.Click += OnSettingsTapped;
        }

        public View RootView { get; set; }

        public void Bind(RalteMexSettingsEntryViewModel viewModel, string targetValue)
        {
            _viewModel = viewModel;

            _entryIcon.SetImageResource(_viewModel.GetSettingsEntryDrawableId(targetValue));
            _entryTitleTextView.Text = _viewModel.EntryTitle;
            _entryDescriptionTextView.Text = _viewModel.EntryInfo;
            _entryNewBadge.Text = _viewModel.NewTagTitle;
            // Gone, not Invisible, so a row without the badge takes no space for it.
            _entryNewBadge.Visibility = _viewModel.IsNew ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnSettingsTapped(object sender, EventArgs e)
        {
            // Uses the view model from the latest Bind, so Bind has to run before the row can be
            // tapped.
            _viewModel.OnSelected.Invoke();
        }
    }
}
