/*
 * Shows a bottom sheet dialog that explains notifications as a title, a list of bullet rows and a
 * close button, all filled from its view model. OnCreate obtains the view model. OnCreateView
 * inflates the layout and runs SetBindings, which copies the texts, builds one row per bullet
 * string and links the close button to the dismiss command. That command link is kept in a list
 * and detached in OnDestroyView. The view model holds this fragment as its navigation service only
 * between OnStart and OnStop, and OnResume forces the sheet fully expanded with a capped width.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Notifications;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using Google.Android.Material.BottomSheet;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex.Notifications
{
    public class UnderstandingNotificationsFragment : BottomSheetDialogFragment, UnderstandingNotificationsViewModel.INavigationService
    {
        /// <summary>
        /// Holds the close-button command link made in SetBindings so OnDestroyView can detach it.
        /// Without that, a destroyed view would stay linked to the view model's command.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private UnderstandingNotificationsViewModel _viewModel;

        private TextView _titleView;
        private LinearLayout _bulletsLayout;
        private Button _closeButton;

        public static UnderstandingNotificationsFragment NewInstance() => new UnderstandingNotificationsFragment();

        public void DismissUnderstandingNotifications() => Dismiss();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The locator's factory method is passed so the provider can build the view model for
            // this fragment.
            _viewModel = ViewModelProviders.Of(this).Get<UnderstandingNotificationsViewModel>(DependencyLocator.Current.CreateUnderstandingNotificationsViewModel);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent. SetBindings and OnResume then work on this root view.
            var view = View.Inflate(Context, Resource.Layout.fragment_understanding_notifications,null);
            _bulletsLayout = view.FindViewById<LinearLayout>(Resource.Id.understanding_notifications_bullets_container);

            _titleView = view.FindViewById<TextView>(Resource.Id.understanding_notifications_title);
            _closeButton = view.FindViewById<Button>(Resource.Id.understanding_notifications_close_button);

            // Must run after the three lookups above, because SetBindings writes to each of those
            // views.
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

            // The view model can call DismissUnderstandingNotifications only while this reference
            // is set, that is between OnStart and OnStop.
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

            // View is the fragment's root. The helper walks up from it to the first ancestor whose
            // CoordinatorLayout params carry a BottomSheetBehavior, so the root must already sit
            // inside the dialog's layout.
            var behavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(View));
            // We need to skip from expanded to hidden on swipe, to better simulate a popover
            behavior.SkipCollapsed = true;
            // We want it to show fully expanded by default
            behavior.State = BottomSheetBehavior.StateExpanded;

            // This is to ensure that the dialog does not expand on tablets drastically
            behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.rd_fragment_bottom_sheet_max_width);
        }

        private void SetBindings()
        {
            _titleView.Text = _viewModel.Title;
            _closeButton.Text = _viewModel.CloseButtonTitle;

            // The loop below reads the bullet list by child position. It relies on these two calls
            // leaving ChildCount no larger than the bullet count.
            _bulletsLayout.AddViewsIfNeeded(_viewModel.UnderstandingNotificationsBullets.Count, CreateBulletView);
            _bulletsLayout.RemoveViewsIfNeeded(_viewModel.UnderstandingNotificationsBullets.Count);

            for (var i = 0; i < _bulletsLayout.ChildCount; i++)
            {
                _bulletsLayout.GetChildAt(i).FindViewById<TextView>(Resource.Id.understanding_notifications_bullet_text_view).Text = _viewModel.UnderstandingNotificationsBullets[i];
            }

            _eventToCommandInfo.Add(_closeButton.SetDetachableCommand(_viewModel.DismissCommand));
        }

        private View CreateBulletView()
        {
            var view = LayoutInflater.Inflate(Resource.Layout.cell_understanding_notifications_bullet_item, _bulletsLayout, false);
            // Only the dot text is set here; the bullet's own text is filled by the loop in
            // SetBindings.
            view.FindViewById<TextView>(Resource.Id.understanding_notifications_bullet_dot_text_view).Text = "•";
            return view;
        }

        /// <summary>
        /// Pops the top entry of the child back stack when there is one. Otherwise it closes the
        /// whole sheet.
        /// </summary>
        private void OnBackPressed()
        {
            if (ChildFragmentManager.BackStackEntryCount > 0)
            {
                ChildFragmentManager.PopBackStackImmediate();
            }
            else
            {
                Dismiss();
            }
        }

        /// <summary>
        /// Recursive walk up the parent chain. It returns the first view whose CoordinatorLayout
        /// params hold a BottomSheetBehavior, or null once the chain ends.
        /// </summary>
        private View FindBottomSheetBehaviorView(View view)
        {
            if (view is null)
            {
                return null;
            }

            if (view.LayoutParameters is CoordinatorLayout.LayoutParams layoutParams && layoutParams.Behavior is BottomSheetBehavior)
            {
                return view;
            }

            return FindBottomSheetBehaviorView(view.Parent as View);
        }
    }
}
