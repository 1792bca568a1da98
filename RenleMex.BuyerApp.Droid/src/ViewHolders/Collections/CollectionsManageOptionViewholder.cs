/*
 * Inflates and fills one manage-collections option row (icon, title, description) for a
 * LinearLayout the caller manages by hand, outside any RecyclerView. The caller adds RootView to
 * the parent, and a tap on the option layout calls OnSelected on whichever view model was bound
 * last.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using System;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections
{
    public class CollectionsManageOptionViewholder
    {
        private CollectionsManageOptionViewModel _viewModel;
        private RelativeLayout _optionParentLayout;
        private ImageView _optionIcon;
        private TextView _optionTitleTextView;
        private TextView _optionDescriptionTextView;

        public CollectionsManageOptionViewholder(LinearLayout parent)
        {
            // Passing the parent with attach set to false applies the parent's layout params but
            // leaves adding RootView to the caller.
            RootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CollectionsManageOptionViewHolder, parent, false);
            _optionParentLayout = RootView.FindViewById<RelativeLayout>(Resource.Id.manageCollectionsOptionParentLayout);
            _optionIcon = RootView.FindViewById<ImageView>(Resource.Id.manageOptionIconImageView);
            _optionTitleTextView = RootView.FindViewById<TextView>(Resource.Id.manageOptionTitleTextView);
            _optionDescriptionTextView = RootView.FindViewById<TextView>(Resource.Id.manageOptionDescriptionTextView);
            _optionParentLayout.Click += OnSettingsTapped;
        }

        public View RootView { get; set; }

        public void Bind(CollectionsManageOptionViewModel viewModel)
        {
            _viewModel = viewModel;
            _optionIcon.SetImageResource(_viewModel.GetManageOptionDrawableId());
            _optionTitleTextView.Text = _viewModel.OptionTitle;
            _optionDescriptionTextView.Text = _viewModel.OptionInfo;
        }

        private void OnSettingsTapped(object sender, EventArgs e)
        {
            // Bind must have run before the first tap, because this handler uses _viewModel
            // directly.
            _viewModel.OnSelected();
        }
    }
}
