/*
 * Shows a full-height bottom sheet where the user picks a day from a seven-column grid and a
 * timeslot from a list, driven by a TimeslotPickerViewModel. NewInstance stores the input as JSON
 * in the fragment arguments, and OnCreate reads it back, builds the view model and awaits its
 * ViewDidLoad. OnCreateDialog inflates the layout, finds the views, attaches observing adapters to
 * the view model's collections and then calls SetBindings. The bindings and click commands are
 * kept in two lists and detached in OnDismiss. The fragment serves as the view model's navigation
 * service only between OnStart and OnStop.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using BindingConverters = RenleMex.BuyerApp.Core.Helpers.BindingConverters;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.BottomSheet;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class TimeslotPickerFragment : BottomSheetDialogFragment, TimeslotPickerViewModel.INavigationService
    {
        /// <summary>
        /// The same key is used to write the input in NewInstance and to read it in OnCreate.
        /// </summary>
        private const string InputKey = "TimeslotPickerInputKey";

        /// <summary>
        /// Holds every binding made in SetBindings, so that OnDismiss can detach them together.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Holds the click-to-command links for the three buttons, for the same detach in
        /// OnDismiss.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private TimeslotPickerViewModel _viewModel;

        private RecyclerView _daysRecyclerView;
        private ObservingPlainRecyclerViewAdapter<TimeslotPickerDayViewModel> _daysRecyclerViewAdapter;

        private RecyclerView _timeslotsRecyclerView;
        private ObservingPlainRecyclerViewAdapter<TimeslotViewModel> _timeslotsRecyclerViewAdapter;

        private TextView _titleTextView;
        private TextView _selectedDateHeaderLabel;
        private TextView _headerDisclaimerTextView;
        private TextView _currentTimeslotTextView;
        private TextView _refreshButton;

        private Button _confirmButton;
        private Button _cancelButton;

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private NoContentView _noContentView;
        private ErrorView _errorView;

        /// <summary>
        /// The input goes into Arguments rather than a field, because Android keeps the arguments
        /// bundle when it recreates a fragment.
        /// </summary>
        public static TimeslotPickerFragment NewInstance(TimeslotPickerViewModel.Input input)
        {
            var arguments = new Bundle();

            arguments.PutAsSerializedJson(InputKey, input);

            return new TimeslotPickerFragment
            {
                Arguments = arguments
            };
        }

        /// <summary>
        /// The result is passed on only if the hosting activity implements IListener; otherwise it
        /// is dropped, but the dialog is still dismissed.
        /// </summary>
        public void DismissWithTimeslot(TimeslotPickerViewModel.TimeslotResult result)
        {
            (Activity as IListener)?.OnTimeslotBooked(result);

            Dismiss();
        }

        public void DismissPicker()
        {
            Dismiss();
        }

        /// <summary>
        /// Because this is async void, control can return to the framework at the await, so
        /// OnCreateDialog may run before ViewDidLoad finishes; the state bindings then pick up the
        /// later changes.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<TimeslotPickerViewModel.Input>(InputKey);

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateCalendarViewModel(input));

            await _viewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Attached only while started, so the view model calls the dismiss methods only
            // through a fragment that is showing.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cleared on stop so the view model does not keep a reference to a stopped fragment.
            _viewModel.NavigationService = null;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState) as BottomSheetDialog;

            // Inflated without a root because SetContentView attaches it to the dialog.
            var contentView = View.Inflate(Context, Resource.Layout.fragment_timeslot_picker, null);

            dialog.SetContentView(contentView);

            // Must run after SetContentView, since the search walks up parent views that exist
            // only once the content is placed in the dialog.
            ConfigureBottomSheetBehavior(contentView);

            _daysRecyclerView = contentView.FindViewById<RecyclerView>(Resource.Id.days_recyclerview);
            _daysRecyclerView.SetLayoutManager(new GridLayoutManager(Context, 7));
            // The adapter observes the view model's Days collection and uses the two callbacks
            // below to create and bind its rows.
            _daysRecyclerViewAdapter = _viewModel.Days.GetRecyclerViewAdapter(CreateDayViewModel, BindDayViewModel);
            _daysRecyclerView.SetAdapter(_daysRecyclerViewAdapter);
            _daysRecyclerViewAdapter.ShouldClearSelectionInstantly = false;

            _timeslotsRecyclerView = contentView.FindViewById<RecyclerView>(Resource.Id.timeslots_recyclerview);
            _timeslotsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _timeslotsRecyclerViewAdapter = _viewModel.Timeslots.GetRecyclerViewAdapter(CreateTimeslotViewHolder, BindTimeslotViewHolder);
            _timeslotsRecyclerView.SetAdapter(_timeslotsRecyclerViewAdapter);
            _timeslotsRecyclerViewAdapter.ShouldClearSelectionInstantly = false;

            _titleTextView = contentView.FindViewById<TextView>(Resource.Id.title_textview);
            _selectedDateHeaderLabel = contentView.FindViewById<TextView>(Resource.Id.selected_date_header_label);
            _headerDisclaimerTextView = contentView.FindViewById<TextView>(Resource.Id.header_disclaimer_textview);
            _currentTimeslotTextView = contentView.FindViewById<TextView>(Resource.Id.current_timeslot_textview);
            _refreshButton = contentView.FindViewById<TextView>(Resource.Id.refresh_textview);

            _confirmButton = contentView.FindViewById<Button>(Resource.Id.confirm_button);
            _cancelButton = contentView.FindViewById<Button>(Resource.Id.cancel_button);

            _loadingView = contentView.FindViewById<LoadingView>(Resource.Id.loading_view);
            _noContentView = contentView.FindViewById<NoContentView>(Resource.Id.no_content_view);
            _errorView = contentView.FindViewById<ErrorView>(Resource.Id.error_view);
            _viewAnimator = contentView.FindViewById<ViewAnimator>(Resource.Id.content_viewanimator);

            // Called last because it reads every view field assigned above.
            SetBindings();

            return dialog;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // Detaching stops view model changes from reaching the views of the dismissed dialog.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void ConfigureBottomSheetBehavior(View contentView)
        {
            var bottomSheetView = FindBottomSheetBehaviorView(contentView);

            var layoutParams = bottomSheetView.LayoutParameters;
            // -1 is MATCH_PARENT, so the sheet takes the full available height.
            layoutParams.Height = -1;

            bottomSheetView.LayoutParameters = layoutParams;

            var behavior = BottomSheetBehavior.From(bottomSheetView);
            // Skipping the collapsed state and starting expanded means the sheet opens fully, and
            // dragging it down hides it instead of leaving it half open.
            behavior.SkipCollapsed = true;
            behavior.State = BottomSheetBehavior.StateExpanded;
            // Caps the sheet's width on wide screens.
            behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.bottomsheet_max_width);
        }

        private void SetBindings()
        {
            // These texts are copied once and do not follow later changes in the view model.
            _titleTextView.Text = _viewModel.Title;
            _headerDisclaimerTextView.Text = _viewModel.BookingTimeDisclaimerText;
            _currentTimeslotTextView.Text = _viewModel.CurrentTimeslotMessage;
            _currentTimeslotTextView.Visibility = _viewModel.ShouldDisplayCurrentTimeslotMessage ? ViewStates.Visible : ViewStates.Gone;
            _refreshButton.Text = _viewModel.RefreshButtonTitle;
            _confirmButton.Text = _viewModel.ConfirmButtonTitle;
            _cancelButton.Text = _viewModel.CancelButtonTitle;

            _loadingView.Title = _viewModel.LoadingText;
            _noContentView.Text = _viewModel.NoContentText;
            _errorView.TitleText = _viewModel.ErrorTitle;
            _errorView.MessageText = _viewModel.ErrorMessage;

            _bindings.Add(this.SetBinding(() => _viewModel.SelectedDateHeaderLabel, () => _selectedDateHeaderLabel.Text));
            // The adapter is the source here, so a row the user taps flows into the view model;
            // the timeslot binding below works the same way.
            _bindings.Add(this.SetBinding(() => _daysRecyclerViewAdapter.SelectedItem, () => _viewModel.SelectedDayViewModel));
            _bindings.Add(this.SetBinding(() => _timeslotsRecyclerViewAdapter.SelectedItem, () => _viewModel.SelectedTimeslotViewModel));
            // While a post request is in progress the negated value makes the dialog
            // non-cancelable, so back presses and outside taps cannot close it.
            _bindings.Add(this.SetBinding(() => _viewModel.PostRequestInProgress, () => Cancelable).ConvertSourceToTarget(BindingConverters.BooleanNegationConverter));

            // Each state flag has its own binding. Its handler acts only when the flag becomes
            // true, so the animator shows whichever state turned on most recently, and a flag
            // turning false changes nothing.
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentState.HasContent).WhenSourceChanges(HandleContentVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.CurrentState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));

            _eventToCommandInfo.Add(_confirmButton.SetDetachableClickCommand(_viewModel.ConfirmCommand));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
            _eventToCommandInfo.Add(_refreshButton.SetDetachableClickCommand(_viewModel.RefreshCommand));
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.CurrentState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loading_view);
            }
        }

        private void HandleNoContentVisibilityChanged()
        {
            if (_viewModel.CurrentState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.no_content_view);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.CurrentState.Error)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.error_view);
            }
        }

        private void HandleContentVisibilityChanged()
        {
            if (_viewModel.CurrentState.HasContent)
            {
                // The content state is shown by the child whose id is the timeslot list.
                _viewAnimator.SetDisplayedChildById(Resource.Id.timeslots_recyclerview);
            }
        }

        private RecyclerView.ViewHolder CreateTimeslotViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView adds the row view itself.
            return new TimeslotViewHolder(LayoutInflater.Inflate(Resource.Layout.list_item_timeslot, parent, false));
        }

        /// <summary>
        /// The as-cast skips binding for a holder of any other type.
        /// </summary>
        private void BindTimeslotViewHolder(RecyclerView.ViewHolder viewHolder, TimeslotViewModel viewModel, int position)
        {
            (viewHolder as TimeslotViewHolder)?.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateDayViewModel(ViewGroup parent, int viewType)
        {
            // Returns a day view holder, inflated in the same way as the timeslot rows.
            return new TimeslotPickerDayViewHolder(LayoutInflater.Inflate(Resource.Layout.list_item_timeslot_day, parent, false));
        }

        private void BindDayViewModel(RecyclerView.ViewHolder viewHolder, TimeslotPickerDayViewModel viewModel, int position)
        {
            (viewHolder as TimeslotPickerDayViewHolder)?.Bind(viewModel);
        }

        /// <summary>
        /// Walks up the parent chain recursively until it finds a view whose CoordinatorLayout
        /// layout params carry a BottomSheetBehavior. For example, if the content view's own params
        /// are not CoordinatorLayout params, its parent is checked next. Returns null once a parent
        /// is not a View.
        /// </summary>
        private View FindBottomSheetBehaviorView(View view)
        {
            if (view == null)
            {
                return null;
            }

            if ((view.LayoutParameters as CoordinatorLayout.LayoutParams)?.Behavior is BottomSheetBehavior)
            {
                return view;
            }

            return FindBottomSheetBehaviorView(view.Parent as View);
        }

        /// <summary>
        /// Implemented by the hosting activity to receive the booked timeslot from
        /// DismissWithTimeslot.
        /// </summary>
        public interface IListener
        {
            void OnTimeslotBooked(TimeslotPickerViewModel.TimeslotResult result);
        }
    }
}
