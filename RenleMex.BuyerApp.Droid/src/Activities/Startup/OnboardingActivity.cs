/*
 * Shows the onboarding pages in a ViewPager whose adapter observes the view model's Pages
 * collection and builds one page cell per item. The pager and the view model keep the current page
 * in step: OnCreate moves the pager to CurrentlyVisiblePage, and each swipe writes the new
 * position back. Both button visibilities are bound to CurrentlyVisiblePage, and each is decided
 * by whether its command can execute. When the view model calls Dismiss the activity finishes, and
 * OnDestroy then unhooks the page event, the commands and the adapter.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    /// <summary>
    /// The app's tour: one page a feature; skip on any page but the last, done on the last.
    /// </summary>
    [Activity(Label = "OnboardingActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OnboardingActivity : BaseActivity, OnboardingViewModel.INavigationService
    {
        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private OnboardingViewModel _viewModel;
        /// <summary>
        /// Built in OnCreate and released in OnDestroy through SafeDispose.
        /// </summary>
        private ObservingViewPagerAdapter<OnboardingViewModel.OnboardingPage> _adapter;

        private ViewPager _viewPager;
        private TextView _skipButton;
        private Button _confirmationButton;

        public ViewPager ViewPager => _viewPager ?? (_viewPager = FindViewById<ViewPager>(Resource.Id.onboarding_view_pager));
        public TextView SkipButton => _skipButton ?? (_skipButton = FindViewById<TextView>(Resource.Id.onboarding_skip_button));
        public Button ConfirmationButton => _confirmationButton ?? (_confirmationButton = FindViewById<Button>(Resource.Id.onboarding_confirmation_button));

        /// <summary>
        /// The view model's way out; it only finishes this screen.
        /// </summary>
        public void Dismiss()
        {
            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateOnboardingViewModel());
            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_onboarding);

            _adapter = new ObservingViewPagerAdapter<OnboardingViewModel.OnboardingPage>
            {
                OnCreateViewHolderDelegate = parent => new OnboardingPageCell(LayoutInflater.Inflate(Resource.Layout.cell_onboarding_page, parent, false)),
                DataSource = _viewModel.Pages
            };
            ViewPager.Adapter = _adapter;
            // Restores the page the view model holds, without animation, so a recreated screen
            // opens on the page last seen.
            ViewPager.SetCurrentItem(_viewModel.CurrentlyVisiblePage, false);
            // Subscribed after the initial SetCurrentItem, so that call does not reach
            // OnPageSelected.
            ViewPager.PageSelected += OnPageSelected;

            SetBindings();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (AppRestarted)
                return;

            _viewModel.ViewWillAppear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
                return;

            // Undoes the subscription made in OnCreate before the adapter is disposed.
            ViewPager.PageSelected -= OnPageSelected;
            _commands.DetachAll();
            _adapter.SafeDispose();
            _viewModel.NavigationService = null;
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Keeps the view model's page in step with swipes; this property change is what
            // re-runs the two visibility bindings.
            _viewModel.CurrentlyVisiblePage = e.Position;
        }

        private void SetBindings()
        {
            SkipButton.Text = _viewModel.SkipButtonTitle;
            ConfirmationButton.Text = _viewModel.ConfirmationButtonTitle;

            // Skip shows on every page but the last, the confirmation on the last only.
            Bindings.Add(this.SetBinding(() => _viewModel.CurrentlyVisiblePage, () => SkipButton.Visibility)
                .ConvertSourceToTarget(page => _viewModel.SkipCommand.CanExecute(null) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible));
            // The converter ignores the page value it receives and asks the command instead;
            // Invisible rather than Gone means the hidden button still takes its space in the
            // layout.
            Bindings.Add(this.SetBinding(() => _viewModel.CurrentlyVisiblePage, () => ConfirmationButton.Visibility)
                .ConvertSourceToTarget(page => _viewModel.ConfirmationCommand.CanExecute(null) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible));

            // Clicks run the same commands whose CanExecute decides the visibilities above.
            _commands.Add(SkipButton.SetDetachableClickCommand(_viewModel.SkipCommand));
            _commands.Add(ConfirmationButton.SetDetachableClickCommand(_viewModel.ConfirmationCommand));
        }
    }
}
