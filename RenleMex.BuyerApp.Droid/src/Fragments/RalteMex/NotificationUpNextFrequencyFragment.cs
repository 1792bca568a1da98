/*
 * Shows the notification frequency options in a list and turns a tapped option into a selection
 * command on the view model, then reports the result in a colored snackbar. The view model is
 * created in OnCreate, and OnCreateView and SetBindings depend on it already being there. The
 * fragment is the view model's listener only between OnStart and OnStop, so success and failure
 * callbacks reach it only while it is started. Two bindings watch the view model's in-progress
 * flag and the adapter's selected item. They drive the click-blocking overlay and the selection
 * command, and OnDestroyView detaches them.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Constants;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using Google.Android.Material.Snackbar;
using GalaSoft.MvvmLight.Helpers;
using NotificationUpNextFrequencyViewModel = RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications.NotificationUpNextFrequencyViewModel;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    [Register(Classes.DroidFragmentsRalteMex + nameof(NotificationUpNextFrequencyFragment))]
    public class NotificationUpNextFrequencyFragment : NavigationChildFragment,
        NotificationUpNextFrequencyViewModel.ISelectionChangedListener
    {
        #region Fields

        private ViewGroup _rootView;
        private ScrollView _contentView;
        private TextView _frequencyPickerHeaderTitle;
        private View _overlayLoading;
        private RecyclerView _frequencyPickerRecyclerView;
        private ObservingPlainRecyclerViewAdapter<NotificationFrequencyOptionViewModel> _recyclerViewAdapter;
        private NotificationUpNextFrequencyViewModel _viewModel;
        /// <summary>
        /// Holds every binding made by SetBindings so OnDestroyView can detach them. It is cleared
        /// there, so a recreated view starts with an empty list rather than stacking new bindings
        /// on stale ones.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        #endregion

        #region Public Methods

        public static NotificationUpNextFrequencyFragment NewInstance()
        {
            return new NotificationUpNextFrequencyFragment();
        }

        #endregion

        #region ISelectionChangedListener Methods

        /// <summary>
        /// Reached through the listener set in OnStart, and shows the success message briefly on a
        /// blue background.
        /// </summary>
        public void OnSelectionChangeSuccessful()
        {
            DisplayConfirmationSnackbar(Resource.Color.primaryBlue, _viewModel.SnackbarMessageSuccessful, Snackbar.LengthShort);
        }

        /// <summary>
        /// A failure uses the warning red and the long duration, so it stays on screen longer than
        /// a success.
        /// </summary>
        public void OnSelectionChangeFailed()
        {
            DisplayConfirmationSnackbar(Resource.Color.warningRed, _viewModel.SnackbarMessageFailure, Snackbar.LengthLong);
        }

        #endregion

        #region Overriden Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model comes from the provider scoped to this fragment, with the dependency
            // locator's factory used to build it.
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateNotificationUpNextFrequencyViewModel);
        }

        public override void OnStart()
        {
            base.OnStart();
            _viewModel.ViewWillAppear();

            // The listener is assigned here and set back to null in OnStop, so selection outcomes
            // become snackbars only while the fragment is started.
            _viewModel.Listener = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.Listener = null;
        }

        public override void OnDestroyView()
        {
            // Each binding is detached before the base call, so none keeps observing the view
            // model or adapter after the views are gone.
            foreach (var binding in _bindings)
            {
                binding.Detach();
            }
            _bindings.Clear();
            base.OnDestroyView();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.fragment_notification_up_next_frequency, container, false);
            _rootView = rootView.FindViewById<ViewGroup>(Resource.Id.notification_up_next_frequency_fragment_root);
            _overlayLoading = rootView.FindViewById<View>(Resource.Id.viewOverlayClickBlocker);
            _contentView = rootView.FindViewById<ScrollView>(Resource.Id.notification_up_next_frequency_fragment_content);
            _frequencyPickerHeaderTitle = rootView.FindViewById<TextView>(Resource.Id.frequency_picker_header_title);
            _frequencyPickerHeaderTitle = rootView.FindViewById<TextView>(Resource.Id.frequency_picker_header_title);
            _frequencyPickerHeaderTitle = rootView.FindViewById<TextView>(Resource.Id.frequency_picker_header_title);
            _frequencyPickerHeaderTitle = rootView.FindViewById<TextView>(Resource.Id.frequency_picker_header_title);
            _frequencyPickerRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.frequency_picker_recycler_view);
            // The adapter is built over the view model's FrequencyOptions collection with the
            // create and bind callbacks below. This needs _viewModel from OnCreate.
            _recyclerViewAdapter = _viewModel.FrequencyOptions.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            _frequencyPickerRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            _frequencyPickerRecyclerView.AddItemDecoration(new FilledVerticalItemDecoration(Activity, Resource.Color.transparent));
            _frequencyPickerRecyclerView.SetAdapter(_recyclerViewAdapter);

            // This must come after the adapter and the views are assigned, because the bindings
            // and the initial texts read _recyclerViewAdapter, _overlayLoading and the header
            // view.
            SetBindings();

            // Attaching a handler, even an empty one, makes the overlay clickable, so taps on it
            // are consumed instead of reaching the list beneath.
            _overlayLoading.Click += ClickBlocker;

            return rootView;
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// dummy method to make the view not closeable in the background
        /// </summary>
        private void ClickBlocker(object sender, EventArgs e) { }

        /// <summary>
        /// Binds the holder to the option at the same position, read directly from
        /// _viewModel.FrequencyOptions.
        /// </summary>
        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, NotificationFrequencyOptionViewModel viewModel, int position)
        {
            (viewHolder as NotificationFrequencyOptionViewHolder)
                .Bind(_viewModel.FrequencyOptions[position]);
        }

        /// <summary>
        /// Every row inflates the same option layout, whatever the view type.
        /// </summary>
        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
        {
            var itemView = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.cell_notification_frequency_picker_option, parent, false);
            return new NotificationFrequencyOptionViewHolder(itemView);
        }

        private void SetBindings()
        {
            // The title and header text are copied once rather than bound, so later changes to
            // these view model properties are not shown.
            Title = _viewModel.Title;

            _frequencyPickerHeaderTitle.Text = _viewModel.HeaderTitle;


            _overlayLoading.Visibility = ViewStates.Visible;

            // Each change of SelectionInProgress re-runs HandleSelectionChange to toggle the
            // overlay and list clickability.
            _bindings.Add(this.SetBinding(() => _viewModel.SelectionInProgress)
                .WhenSourceChanges(HandleSelectionChange));

            // Each change of the adapter's selected item runs UpdateSelection, which may start a
            // selection.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem)
                .WhenSourceChanges(UpdateSelection));
        }

        /// <summary>
        /// A true SelectionInProgress shows the overlay and makes the list not clickable. A false
        /// one hides the overlay (Gone) and makes the list clickable again.
        /// </summary>
        private void HandleSelectionChange()
        {
            _overlayLoading.Visibility = _viewModel.SelectionInProgress ? ViewStates.Visible : ViewStates.Gone;
            _frequencyPickerRecyclerView.Clickable = !_viewModel.SelectionInProgress;
        }

        /// <summary>
        /// The snackbar is anchored on _rootView with white text. Its background is tinted from the
        /// given color resource, resolved through GetColorCompat.
        /// </summary>
        private void DisplayConfirmationSnackbar(int backgroundResource, string snackbarMessage, int length)
        {
            var snackbarView = Snackbar.Make(
                _rootView,
                snackbarMessage, length);

            snackbarView.SetTextColor(Context.GetColorCompat(Resource.Color.white));

            snackbarView.SetBackgroundTint(Context.GetColorCompat(backgroundResource));

            snackbarView.Show();
        }

        /// <summary>
        /// Forwards to ItemTappedCommand only when an item is selected and not already marked
        /// IsSelected, so tapping the current choice sends no new request.
        /// </summary>
        private void UpdateSelection()
        {
            if (_recyclerViewAdapter.SelectedItem != null && !_recyclerViewAdapter.SelectedItem.IsSelected)
            {
                _viewModel.ItemTappedCommand.Execute(_recyclerViewAdapter.SelectedItem);
            }
        }

        #endregion
    }
}
