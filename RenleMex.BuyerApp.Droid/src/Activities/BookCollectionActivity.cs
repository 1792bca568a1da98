/*
 * Runs the collection booking in one activity whose content area swaps between step fragments,
 * while dialog fragments cover the help, exit, timeslot and elapsed-time prompts. The view model
 * decides each move and calls back through INavigationService, which is set in OnCreate and
 * cleared in OnDestroy. OnCreate has to run in order: resolve the view model, inflate the layout,
 * bind, show the first step, then start the view model once. Back presses and the cancel button go
 * to the view model rather than closing the activity.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments;
using RenleMex.BuyerApp.Droid.Fragments.Collections;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// The collection booking steps (method, details, confirmation) as fragments sharing this
    /// activity's view model, then the booking's summary. A booking made ends with an Ok result.
    /// </summary>
    [Activity(Label = "BookCollectionActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BookCollectionActivity :
        BaseActivity,
        BookCollectionViewModel.INavigationService,
        TimeslotPickerFragment.IListener,
        BookingTimeElapsedDialogFragment.IListener
    {
        /// <summary>
        /// Extra under which NewIntent stores the booking input as JSON and from which OnCreate
        /// reads it back.
        /// </summary>
        private const string InputKey = "BookCollectionInput";

        /// <summary>
        /// Click-to-command links made in SetBindings, kept so OnDestroy can detach them; the base
        /// class only detaches Bindings.
        /// </summary>
        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private TextView _titleTextView;
        private TextView _cancelButton;
        private MultipleStepProcessView _stepsView;
        private View _loadingView;
        private View _errorView;
        private TextView _errorTitleTextView;
        private TextView _errorDetailsTextView;
        private Button _errorRetryButton;

        /// <summary>
        /// Builds the intent that starts this activity, with the input serialized into its extras.
        /// </summary>
        public static Intent NewIntent(Context context, BookCollectionViewModel.BookCollectionInput input)
        {
            var intent = new Intent(context, typeof(BookCollectionActivity));
            intent.PutAsSerializedJson(InputKey, input);

            return intent;
        }

        /// <summary>
        /// The step fragments read and drive this view model.
        /// </summary>
        public BookCollectionViewModel ViewModel { get; private set; }

        /// <summary>
        /// Each view is looked up on first access and then cached; reading any of them before
        /// SetContentView in OnCreate finds nothing.
        /// </summary>
        public TextView TitleTextView => _titleTextView ?? (_titleTextView = FindViewById<TextView>(Resource.Id.book_collection_title_text_view));
        public TextView CancelButton => _cancelButton ?? (_cancelButton = FindViewById<TextView>(Resource.Id.book_collection_cancel_button));
        public MultipleStepProcessView StepsView => _stepsView ?? (_stepsView = FindViewById<MultipleStepProcessView>(Resource.Id.book_collection_steps_view));
        public View LoadingView => _loadingView ?? (_loadingView = FindViewById<View>(Resource.Id.book_collection_loading_view));
        public View ErrorView => _errorView ?? (_errorView = FindViewById<View>(Resource.Id.book_collection_error_view));
        public TextView ErrorTitleTextView => _errorTitleTextView ?? (_errorTitleTextView = FindViewById<TextView>(Resource.Id.book_collection_error_title_text_view));
        public TextView ErrorDetailsTextView => _errorDetailsTextView ?? (_errorDetailsTextView = FindViewById<TextView>(Resource.Id.book_collection_error_details_text_view));
        public Button ErrorRetryButton => _errorRetryButton ?? (_errorRetryButton = FindViewById<Button>(Resource.Id.book_collection_error_retry_button));

        #region BookCollectionViewModel.INavigationService

        public void Dismiss()
        {
            // The result follows the view model's booking flag, so closing while that flag is
            // false ends as Canceled.
            SetResult(ViewModel.DidSuccessfullyBookCollection ? Result.Ok : Result.Canceled);
            Finish();
        }

        public void OpenExitModal(CancelBookingFlowViewModel.Input input)
        {
            // Dialog fragments show over the current step and are tagged with their type name.
            CancelBookingFlowDialogFragment.NewInstance(input).Show(SupportFragmentManager, nameof(CancelBookingFlowDialogFragment));
        }

        public void OpenCollectionMethodHelp()
        {
            CollectionMethodHelpDialogFragment.NewInstance().Show(SupportFragmentManager, nameof(CollectionMethodHelpDialogFragment));
        }

        public void NavigateToDetailsPage()
        {
            ShowStep(new CollectionBookingDetailsFragment());
        }

        public void NavigateToDetailsPageToEditCollectors()
        {
            // Shows a new details fragment in the same way as NavigateToDetailsPage.
            ShowStep(new CollectionBookingDetailsFragment());
        }

        public void NavigateToSummaryPage(CollectionSummaryViewModel.CollectionSummaryInput input)
        {
            // The booking is made: from here back and close leave with an Ok result.
            SetResult(Result.Ok);
            ShowStep(CollectionSummaryFragment.NewInstance(input));
        }

        public void NavigateToCollectionMethod()
        {
            ShowStep(new CollectionMethodSelectionFragment());
        }

        public void NavigateToTimeslotPicker(TimeslotPickerViewModel.Input input)
        {
            // The picker is a dialog; the chosen timeslot comes back through OnTimeslotBooked, not
            // as a return value.
            TimeslotPickerFragment.NewInstance(input).Show(SupportFragmentManager, nameof(TimeslotPickerFragment));
        }

        public void NavigateToTimeElapsedDialog()
        {
            new BookingTimeElapsedDialogFragment().Show(SupportFragmentManager, nameof(BookingTimeElapsedDialogFragment));
        }

        public void NavigateToBookingConfirmationPage()
        {
            ShowStep(new CollectionBookingConfirmationFragment());
        }

        #endregion

        /// <summary>
        /// TimeslotPickerFragment.IListener callback; the view model updates the booking with the
        /// chosen timeslot.
        /// </summary>
        public void OnTimeslotBooked(TimeslotPickerViewModel.TimeslotResult result)
        {
            ViewModel.UpdateWithTimeslotResult(result);
        }

        public void OnRebookPressed()
        {
            // BookingTimeElapsedDialogFragment.IListener callback, passed to the view model
            // unchanged.
            ViewModel.OnRebookPressed();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the base class has sent the app back to the splash screen, this instance is
            // already finishing, so no view model or views are set up.
            if (AppRestarted)
                return;

            var input = Intent.GetFromSerializedJson<BookCollectionViewModel.BookCollectionInput>(InputKey);
            // Set only when the provider calls the factory, which happens when no view model is
            // kept for this activity, as on a first start but not after a rotation. It gates
            // ViewDidLoad below so loading runs once per view model.
            var createdViewModel = false;
            ViewModel = ViewModelProviders.Of(this).Get(() =>
            {
                createdViewModel = true;
                return DependencyLocator.Current.CreateBookCollectionViewModel(input);
            });
            // The view model can outlive this instance, so each new instance hands itself over.
            ViewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_book_collection);

            SetBindings();

            // On re-creation the fragment manager restores the current step itself; showing the
            // method step again would send the user back to the start.
            if (savedInstanceState == null)
            {
                ShowStep(new CollectionMethodSelectionFragment());
            }

            if (createdViewModel)
            {
                ViewModel.ViewDidLoad();
            }

            // Registered as enabled, so system back always goes to the view model, which decides
            // whether to step back, prompt or close.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, ViewModel.OnBackPressed));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Nothing was set up on a restart, so nothing needs releasing.
            if (AppRestarted)
                return;

            StepsView.Unbind();
            _commands.DetachAll();
            // Cleared so a view model that survives this instance cannot navigate through a
            // destroyed activity.
            ViewModel.NavigationService = null;
        }

        private void ShowStep(Fragment fragment)
        {
            // Replaces without a back stack entry: the container holds one step at a time, and
            // stepping back is the view model's job.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragmentContainer, fragment)
                .Commit();
        }

        private void SetBindings()
        {
            // These texts are set once; only the state-driven views below follow later changes.
            TitleTextView.Text = ViewModel.Title;
            CancelButton.Text = ViewModel.CancelButtonTitle;
            StepsView.Bind(ViewModel.MultiStepProcessViewModel);

            Bindings.Add(this.SetBinding(() => ViewModel.ViewState.Loading, () => LoadingView.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            // Each change of Error refreshes the whole error view, reading its visibility and all
            // three texts from the view model again.
            Bindings.Add(this.SetBinding(() => ViewModel.ViewState.Error).WhenSourceChanges(() =>
            {
                ErrorView.Visibility = BindingConverters.VisibilityGoneConverter(ViewModel.ViewState.Error);
                ErrorTitleTextView.Text = ViewModel.ErrorViewTitle;
                ErrorDetailsTextView.Text = ViewModel.ErrorViewDetails;
                ErrorRetryButton.Text = ViewModel.ErrorViewButtonTitle;
            }));

            _commands.Add(CancelButton.SetDetachableClickCommand(ViewModel.BackToCollectionsCommand));
            // The retry button reloads the location info through the view model.
            _commands.Add(ErrorRetryButton.SetDetachableClickCommand(ViewModel.RetryLoadingLocationInfo));
        }
    }
}
