/*
 * Shows a bottom sheet explaining provisional bids. It holds a title, one bullet row per entry in
 * the view model's UnderstandingProvisionalsBullets, and a close button bound to DismissCommand.
 * OnCreateView builds and fills the view, and OnDestroyView detaches the close link. On each
 * resume, the sheet's BottomSheetBehavior is found by walking up the view tree and set to open
 * fully expanded within a maximum width. Between OnStart and OnStop the fragment is the view
 * model's navigation service, which gives the view model DismissUnderstandingProvisionals to close
 * the sheet.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using Google.Android.Material.BottomSheet;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments.Bids
{
    public class UnderstandingProvisionalsFragment : BottomSheetDialogFragment, UnderstandingProvisionalsViewModel.INavigationService
    {
        public static UnderstandingProvisionalsFragment NewInstance() => new UnderstandingProvisionalsFragment();

        private UnderstandingProvisionalsViewModel _viewModel;
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private TextView _titleView;
        private LinearLayout _bulletsLayout;
        private Button _closeButton;

        public void DismissUnderstandingProvisionals() => Dismiss();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateUnderstaningProvisionalBidsViewModel);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = View.Inflate(Context, Resource.Layout.fragment_understanding_provisionals, null);

            _bulletsLayout = view.FindViewById<LinearLayout>(Resource.Id.understandingProvisionalsBulletLayout);
            _titleView = view.FindViewById<TextView>(Resource.Id.understandingProvisionalsTitle);
            _closeButton = view.FindViewById<Button>(Resource.Id.closeUnderstandingProvisionalButton);

            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _eventToCommandInfo.DetachAll();
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The search starts at the fragment's root view and climbs through parents until a
            // view's CoordinatorLayout params hold a BottomSheetBehavior.
            var behaviorView = FindBottomSheetBehaviorView(View);
            var bottomSheetBehavior = BottomSheetBehavior.From(behaviorView);
            // SkipCollapsed stops the sheet from resting at its collapsed height, and
            // StateExpanded opens it fully right away.
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
            bottomSheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.provisional_bottom_sheet);
        }

        private void SetBindings()
        {
            _titleView.Text = _viewModel.Title;
            _closeButton.Text = _viewModel.CloseButtonTitle;

            // The loop below fills child i with bullet i. It would index past the bullet list if
            // the layout had more children than bullets, so these two calls are expected to leave
            // exactly one child per bullet, for example children 0 to 2 for three bullets.
            _bulletsLayout.AddViewsIfNeeded(_viewModel.UnderstandingProvisionalsBullets.Count, CreateBulletView);
            _bulletsLayout.RemoveViewsIfNeeded(_viewModel.UnderstandingProvisionalsBullets.Count);

            for (int i = 0; i < _bulletsLayout.ChildCount; i++)
            {
                _bulletsLayout.GetChildAt(i).FindViewById<TextView>(Resource.Id.uniderstandingProvisionalText).Text = _viewModel.UnderstandingProvisionalsBullets[i];
            }

            _eventToCommandInfo.Add(_closeButton.SetDetachableCommand(_viewModel.DismissCommand));
        }

        private View CreateBulletView()
        {
            // Inflated against _bulletsLayout to get its layout parameters but not attached, so
            // adding the view is left to the caller.
            var view = LayoutInflater.Inflate(Resource.Layout.cell_understanding_provisionals, _bulletsLayout, false);
            var bulletIcon = view.FindViewById<TextView>(Resource.Id.bulletIcon);

            bulletIcon.Text = "•";
            return view;
        }

        private void OnBackPressed()
        {
            if (ChildFragmentManager.BackStackEntryCount > 0)
            {
                ChildFragmentManager.PopBackStackImmediate();
                return;
            }
 
            Dismiss(); 
        }

        private View FindBottomSheetBehaviorView(View view)
        {
            // A null view means the search passed the top of the tree without finding a behavior,
            // and null is returned.
            if (view == null)
            {
                return null;
            }

            // A view whose parent is not a CoordinatorLayout yields null params here, so the
            // search moves on to that view's parent.
            var layoutParams = view.LayoutParameters as CoordinatorLayout.LayoutParams;
            var behavior = layoutParams?.Behavior;

            if (behavior is BottomSheetBehavior)
            {
                return view;
            }

            var parent = view.Parent as View;
            return FindBottomSheetBehaviorView(parent);
        }
    }
}
