/*
 * Shows the notification settings screen and carries out the navigation and feedback that
 * NotificationSettingsViewModel asks for through its INavigationService interface. The view model
 * is fetched in OnCreate. Between OnStart and OnStop the fragment registers itself as the view
 * model's navigation service, so view model calls reach it only while the screen is started.
 * OnCreateView finds every view and then calls SetBindings. SetBindings copies fixed texts once
 * and subscribes to view model properties that switch panels between loading, no-permission,
 * enabled and disabled states. The view model can also ask the fragment whether system-level
 * notifications are blocked, which is decided from the app-level switch, the default channel and,
 * on newer Android, the runtime permission.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex.Notifications;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.Snackbar;
using GalaSoft.MvvmLight.Helpers;
using BindingExtensions = GalaSoft.MvvmLight.Helpers.Extensions;
using AppExtensions = RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    public class NotificationSettingsFragment : NavigationChildFragment, NotificationSettingsViewModel.INavigationService
    {
        /// <summary>
        /// Hold the click-to-command links and property bindings made in SetBindings, keeping them
        /// referenced for as long as the fragment lives.
        /// </summary>
        private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();
        private readonly List<Binding> _bindings = new List<Binding>();

        private ViewGroup _contentView;
        private LoadingView _loadingView;
        private ViewGroup _systemNotificationsDisabledView;
        private TextView _notificationsHeaderText;
        private TextView _systemNotificationsDisabledTitle;
        private TextView _systemNotificationsDisabledMessage;
        private TextView _systemNotificationsDisabledInstructions;
        private TextView _systemNotificationsDisabledWarningTitle;
        private TextView _systemNotificationsDisabledWarningText;
        private Button _openSettingsButton;
        private ViewGroup _notificationsEnabledView;
        private TextView _allowNotificationsToggleTitle;
        private SwitchCompat _allowNotificationsSwitch;
        private TextView _notificationsDisabledText;
        private ViewGroup _notificationsTrackedLotsView;
        private ViewGroup _trackedLotsSettingView;
        private TextView _notificationsTrackedLotsTitle;
        private TextView _trackedLotsHeaderTitle;
        private TextView _trackedLotsSelectedOption;
        private TextView _trackedLotsInfo;
        private TextView _learnMoreNavigationButton;
        private View _requestInProgressOverlay;

        /// <summary>
        /// Assigned in OnCreate, which runs before OnCreateView, so SetBindings can read it.
        /// </summary>
        private NotificationSettingsViewModel _viewModel;

        public static NotificationSettingsFragment NewInstance() => new NotificationSettingsFragment();

        /// <summary>
        /// Opens the system "app details" page for this package, where the user can turn
        /// notifications back on; the data URI is built from the scheme "package" and
        /// Activity.PackageName with no fragment.
        /// </summary>
        public void NavigateToAppSystemSettings()
        {
            Intent intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionApplicationDetailsSettings);
            Android.Net.Uri packageUri = Android.Net.Uri.FromParts("package", Activity.PackageName, null);
            intent.SetData(packageUri);
            // NewTask lets the settings page start as its own task, separate from the app's back
            // stack.
            intent.AddFlags(ActivityFlags.NewTask);

            Context.StartActivity(intent);
        }

        public void NavigateToUpNextFrequencyPicker()
        {
            NavigationParent.PresentFragment(NotificationUpNextFrequencyFragment.NewInstance());
        }

        public void NavigateToUnderstandingtNotifications()
        {
            // Shown as a dialog in ChildFragmentManager, tagged with the class name, instead of
            // being pushed on the navigation stack.
            UnderstandingNotificationsFragment.NewInstance().Show(ChildFragmentManager, nameof(UnderstandingNotificationsFragment));
        }

        /// <summary>
        /// Success uses the green background and the short duration; failure below uses red and the
        /// long duration so the error stays visible longer.
        /// </summary>
        public void OnSelectionChangeSuccessful()
        {
            DisplayConfirmationSnackbar(Resource.Color.primaryGreen, _viewModel.SnackbarMessageSuccessful, Snackbar.LengthShort);
        }

        public void OnSelectionChangeFailed()
        {
            DisplayConfirmationSnackbar(Resource.Color.errorRed, _viewModel.SnackbarMessageFailure, Snackbar.LengthLong);
        }

        /// <summary>
        /// Returns true when any one check blocks notifications; for example, app notifications on
        /// but the default channel set to importance None gives hasEnabledSystemNotifications false
        /// and a result of true. The answer is computed synchronously and wrapped with
        /// Task.FromResult to fit the Task-returning interface.
        /// </summary>
        public Task<bool> ShouldDisplayNoPermissionScreen()
        {
            string channelId = GetString(Resource.String.push_notification_default_channel_id);

            bool hasEnabledSystemNotifications = NotificationManagerCompat.From(Context).AreNotificationsEnabled();
            // The && short-circuits, so the channel is not looked up once app-level notifications
            // are already off.
            hasEnabledSystemNotifications = hasEnabledSystemNotifications && CheckNotificationChannelEnabled(channelId);

            // On API 33 and above, posting notifications also needs the POST_NOTIFICATIONS runtime
            // permission, so a denied permission counts as disabled.
            if (AndroidVersionHelper.IsAtLeast33)
            {
                hasEnabledSystemNotifications = hasEnabledSystemNotifications && ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.PostNotifications) == Android.Content.PM.Permission.Granted;
            }

            return Task.FromResult(!hasEnabledSystemNotifications);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateNotificationSettingsViewModel);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Set before ViewWillAppear so that any navigation or snackbar request raised while
            // the view appears can reach this fragment.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cleared so that callbacks arriving after the fragment stops find no navigation
            // service.
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.notification_settings_fragment, container, attachToRoot: false);

            _contentView = view.FindViewById<ViewGroup>(Resource.Id.contentView);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _systemNotificationsDisabledView = view.FindViewById<ViewGroup>(Resource.Id.notifications_system_disabled_view);
            _notificationsHeaderText = view.FindViewById<TextView>(Resource.Id.notifications_view_header_text);
            _systemNotificationsDisabledTitle = view.FindViewById<TextView>(Resource.Id.notifications_disabled_title);
            _systemNotificationsDisabledMessage = view.FindViewById<TextView>(Resource.Id.notifications_disabled_message);
            _systemNotificationsDisabledInstructions = view.FindViewById<TextView>(Resource.Id.notifications_disabled_instructions);
            _systemNotificationsDisabledWarningTitle = view.FindViewById<TextView>(Resource.Id.notifications_disabled_warning_title);
            _systemNotificationsDisabledWarningText = view.FindViewById<TextView>(Resource.Id.notifications_disabled_warning_message);
            _openSettingsButton = view.FindViewById<Button>(Resource.Id.open_settings_button);
            _notificationsEnabledView = view.FindViewById<ViewGroup>(Resource.Id.notifications_enabled_view);
            _allowNotificationsToggleTitle = view.FindViewById<TextView>(Resource.Id.allow_notifications_switch_title);
            _allowNotificationsSwitch = view.FindViewById<SwitchCompat>(Resource.Id.allow_notifications_switch);
            _notificationsDisabledText = view.FindViewById<TextView>(Resource.Id.allow_notifications_disabled_text);
            _notificationsTrackedLotsView = view.FindViewById<ViewGroup>(Resource.Id.notifications_tracked_lots_view);
            _trackedLotsSettingView = view.FindViewById<ViewGroup>(Resource.Id.tracked_lots_setting);
            _notificationsTrackedLotsTitle = view.FindViewById<TextView>(Resource.Id.notifications_tracked_lots_title);
            _trackedLotsHeaderTitle = view.FindViewById<TextView>(Resource.Id.tracked_lots_header_title);
            _trackedLotsSelectedOption = view.FindViewById<TextView>(Resource.Id.tracked_lots_selected_option);
            _trackedLotsInfo = view.FindViewById<TextView>(Resource.Id.tracked_lots_info);
            _learnMoreNavigationButton = view.FindViewById<TextView>(Resource.Id.notifications_learn_more_button_text);
            _requestInProgressOverlay = view.FindViewById(Resource.Id.request_in_progress_overlay);

            // Must run after all the FindViewById calls above, since SetBindings writes to every
            // one of these fields.
            SetBindings();

            return view;
        }

        /// <summary>
        /// The plain assignments copy texts once and are not updated later; only the SetBinding
        /// calls below react to view model changes.
        /// </summary>
        private void SetBindings()
        {
            Title = _viewModel.Title;
            _notificationsHeaderText.Text = _viewModel.NotificationsDisabledHeader;
            _systemNotificationsDisabledTitle.Text = _viewModel.NotificationsDisabledTitle;
            _systemNotificationsDisabledMessage.Text = _viewModel.NotificationsDisabledMessage;
            _systemNotificationsDisabledInstructions.Text = _viewModel.NotificationsDisabledInstructions;
            _systemNotificationsDisabledWarningTitle.Text = _viewModel.NotificationsDisabledWarningTitle;
            _systemNotificationsDisabledWarningText.Text = _viewModel.NotificationsDisabledWarningMessage;
            _allowNotificationsToggleTitle.Text = _viewModel.NotificationsEnabledToggleTitle;
            _allowNotificationsSwitch.Checked = _viewModel.HasEnabledInAppNotifications;
            _notificationsDisabledText.Text = _viewModel.AllowNotificationsDisabledInfo;
            // Colors only the placeholder part of the disabled-info text, so it runs after Text is
            // set.
            _notificationsDisabledText.ColorSubstring(_viewModel.AllowNotificationsDisabledPlaceholder, Resource.Color.primaryDarkNavy);
            _openSettingsButton.Text = _viewModel.OpenSettingsButtonTitle;
            _learnMoreNavigationButton.Text = _viewModel.UnderstandingNotificationsButtonTitle;
            // Underlines the whole title, because the substring passed is the full text.
            _learnMoreNavigationButton.UnderlineSubstring(_viewModel.UnderstandingNotificationsButtonTitle);
            _notificationsTrackedLotsTitle.Text = _viewModel.NotificationsPageTrackedLotsTitle;
            _trackedLotsHeaderTitle.Text = _viewModel.NotificationsPageUpNextFrequencyButtonHeader;
            _loadingView.Title = _viewModel.CheckingPermissionText;

            // Each WhenSourceChanges handler below reruns its update method when the view model
            // raises a change for that property.
            _bindings.Add(this.SetBinding(() => _viewModel.SelectedNotificationOption).WhenSourceChanges(OnSelectedNotificationOptionChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.HasEnabledInAppNotifications).WhenSourceChanges(UpdateVisibility));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayNoPermissionScreen).WhenSourceChanges(UpdatePermissionVisibility));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayLoading).WhenSourceChanges(UpdateLoadingVisibility));
            // Drives the overlay's Visibility straight from RequestInProgress through
            // VisibilityGoneConverter, with no separate handler.
            _bindings.Add(this.SetBinding(() => _viewModel.RequestInProgress, () => _requestInProgressOverlay.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _eventToCommandInfo.Add(_openSettingsButton.SetDetachableClickCommand(_viewModel.OpenSettingsCommand));
            // The switch click goes to the command; the Checked state is written back from the
            // view model in UpdateVisibility whenever HasEnabledInAppNotifications changes.
            _eventToCommandInfo.Add(_allowNotificationsSwitch.SetDetachableClickCommand(_viewModel.HasEnabledNotificationsCommand));
            _eventToCommandInfo.Add(_trackedLotsSettingView.SetDetachableClickCommand(_viewModel.OpenUpNextFrequencyPickerCommand));
            _eventToCommandInfo.Add(_learnMoreNavigationButton.SetDetachableClickCommand(_viewModel.OpenLearnMoreCommand));
        }

        /// <summary>
        /// Content and loading view are mutually exclusive: exactly one is Visible and the other
        /// Gone.
        /// </summary>
        private void UpdateLoadingVisibility()
        {
            if (_viewModel.ShouldDisplayLoading)
            {
                _contentView.Visibility = ViewStates.Gone;
                _loadingView.Visibility = ViewStates.Visible;
            }
            else
            {
                _contentView.Visibility = ViewStates.Visible;
                _loadingView.Visibility = ViewStates.Gone;
            }
        }

        private void OnSelectedNotificationOptionChanged()
        {
            _trackedLotsSelectedOption.Text = _viewModel.NotificationOptionDisplayValue;
            _trackedLotsInfo.Text = _viewModel.NotificationOptionDescriptionDisplayValue;
        }

        /// <summary>
        /// With in-app notifications on, the tracked-lots options show and the "disabled"
        /// explanation hides; with them off, the reverse.
        /// </summary>
        private void UpdateVisibility()
        {
            if (_viewModel.HasEnabledInAppNotifications)
            {
                _notificationsTrackedLotsView.Visibility = ViewStates.Visible;
                _notificationsDisabledText.Visibility = ViewStates.Gone;
            }
            else
            {
                _notificationsTrackedLotsView.Visibility = ViewStates.Gone;
                _notificationsDisabledText.Visibility = ViewStates.Visible;
            }

            // Re-syncs the switch with the view model so it shows the stored value, not only the
            // last tap.
            _allowNotificationsSwitch.Checked = _viewModel.HasEnabledInAppNotifications;
        }

        /// <summary>
        /// Swaps the whole enabled-settings panel for the system-disabled instructions panel when
        /// system notifications are blocked.
        /// </summary>
        private void UpdatePermissionVisibility()
        {
            if (_viewModel.ShouldDisplayNoPermissionScreen)
            {
                _notificationsEnabledView.Visibility = ViewStates.Gone;
                _systemNotificationsDisabledView.Visibility = ViewStates.Visible;
            }
            else
            {
                _notificationsEnabledView.Visibility = ViewStates.Visible;
                _systemNotificationsDisabledView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Applies the same app-level and channel checks as ShouldDisplayNoPermissionScreen but
        /// returns "enabled" rather than its negation, and does not check the runtime permission.
        /// </summary>
        private bool IsNotificationSettingEnabled(string channelId)
        {
            bool generalAppNotificationsEnabled = NotificationManagerCompat.From(Context).AreNotificationsEnabled();
            if (!generalAppNotificationsEnabled)
            {
                return false;
            }

            return CheckNotificationChannelEnabled(channelId);
        }

        /// <summary>
        /// Returns false for an empty id, for a channel that does not exist, and for a channel
        /// whose importance the user set to None; any other importance counts as enabled.
        /// </summary>
        private bool CheckNotificationChannelEnabled(string channelId)
        {
            if (TextUtils.IsEmpty(channelId))
            {
                return false;
            }

            NotificationManager manager = ((NotificationManager)Context.GetSystemService(Context.NotificationService));
            NotificationChannel channel = manager.GetNotificationChannel(channelId);

            if (channel == null)
            {
                return false;
            }

            return channel.Importance != NotificationImportance.None;
        }

        /// <summary>
        /// Anchored to the fragment's root View; the text is always white and only the background
        /// tint changes with the color resource passed in.
        /// </summary>
        private void DisplayConfirmationSnackbar(int backgroundResource, string snackbarMessage, int length)
        {
            Snackbar snackbar = Snackbar.Make(View, snackbarMessage, length);
            snackbar.SetTextColor((int)Context.GetColorCompat(Resource.Color.primaryWhite));
            snackbar.SetBackgroundTint((int)Context.GetColorCompat(backgroundResource));
            snackbar.Show();
        }
    }
}
