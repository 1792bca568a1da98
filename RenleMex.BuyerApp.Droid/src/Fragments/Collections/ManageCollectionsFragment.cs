/*
 * Shows a bottom sheet for managing one booked collection: vehicle details, booking info, one row
 * per manage option, an optional cancel-unavailable notice and a back button. NewInstance stores
 * the input as JSON in the arguments, and OnCreate reads it back to build a fresh view model.
 * OnCreateDialog inflates and expands the sheet, finds its views, fills them and listens for the
 * cancel dialog's result. Cancelling, editing and opening the summary each end by dismissing the
 * sheet and, for cancel and edit, by notifying the parent CollectionsFragment view model.
 * Navigation is enabled only between OnStart and OnStop.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.BottomSheet;
using RenleMex.BuyerApp.Core.Helpers;
using System.Collections.Generic;
using Java.Lang;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    /// <summary>
    /// Also an IFragmentResultListener, so that the cancel dialog's result reaches
    /// OnFragmentResult.
    /// </summary>
    public class ManageCollectionsFragment : BottomSheetDialogFragment, ManageCollectionViewModel.INavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Tag under which the cancel dialog is shown.
        /// </summary>
        private const string DialogCancelBooking = "CancelCollectionBooking";
        /// <summary>
        /// Request key that is registered in OnCreateDialog and checked in OnFragmentResult.
        /// </summary>
        private const string CancelBookingResultKey = "CancelCollectionBookingDialogFragment";
        /// <summary>
        /// Arguments key shared by NewInstance and OnCreate.
        /// </summary>
        private const string InputKey = "manageInput";

        private ActivityResultLauncher _resultLauncher;

        private TextView _currentlyOpenedVehicleDescription;
        private TextView _currentlyOpenedVehicleVrm;
        private TextView _bookedCollectionInfo;
        private TextView _multiBookingWarning;
        private LinearLayout _optionsSection;
        private RelativeLayout _cancelUnavailableSection;
        private TextView _cancelUnavailableTitle;
        private TextView _cancelUnavailableText;
        private TextView _cancelUnavailableBranchText;
        private Button _backButton;

        private ManageCollectionViewModel _viewModel;

        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public static ManageCollectionsFragment NewInstance(ManageCollectionViewModel.ManageCollectionBookingInput input)
        {
            var bundle = new Bundle();
            // Stored in Arguments, the input survives fragment recreation and is read back in
            // OnCreate.
            bundle.PutAsSerializedJson(InputKey, input);
            return new ManageCollectionsFragment { Arguments = bundle };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var input = Arguments.GetFromSerializedJson<ManageCollectionViewModel.ManageCollectionBookingInput>(InputKey);
            // Each fragment instance builds its own view model from the input.
            _viewModel = DependencyLocator.Current.CreateManageCollectionViewModel(input);
            _resultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(OnActivityResult));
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

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // BottomSheetDialogFragment's base dialog is a BottomSheetDialog, which gives
            // SetContentView and the sheet behaviour used below.
            var dialog = base.OnCreateDialog(savedInstanceState) as BottomSheetDialog;
            var view = View.Inflate(Context, Resource.Layout.fragment_manage_collection, null);
            dialog.SetContentView(view);
            // The inflated view's parent is the sheet container only after SetContentView, so
            // these calls must stay in this order.
            var bottomSheetBehavior = BottomSheetBehavior.From(view.Parent as View);
            // With collapsing skipped and the state expanded, the sheet opens fully, and dragging
            // it down hides it instead of stopping at a peek height.
            bottomSheetBehavior.SkipCollapsed = true;
            bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
            bottomSheetBehavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.max_dialog_width);
            _optionsSection = dialog.FindViewById<LinearLayout>(Resource.Id.manage_bottom_sheet_options_section);
            _currentlyOpenedVehicleDescription = dialog.FindViewById<TextView>(Resource.Id.manage_bottom_sheet_title);
            _currentlyOpenedVehicleVrm = dialog.FindViewById<TextView>(Resource.Id.manage_bottom_sheet_vrm);
            _bookedCollectionInfo = dialog.FindViewById<TextView>(Resource.Id.collection_bottom_sheet_booked_info);
            _multiBookingWarning = dialog.FindViewById<TextView>(Resource.Id.collection_booked_multi_booking_warning);
            _cancelUnavailableSection = dialog.FindViewById<RelativeLayout>(Resource.Id.collection_bottom_sheet_cancel_unavailable_layout);
            _cancelUnavailableTitle = dialog.FindViewById<TextView>(Resource.Id.collection_bottom_sheet_cancel_unavailable_title);
            _cancelUnavailableText = dialog.FindViewById<TextView>(Resource.Id.collection_bottom_sheet_cancel_unavailable_text);
            _cancelUnavailableBranchText =
                dialog.FindViewById<TextView>(Resource.Id.collection_bottom_sheet_cancel_unavailable_contact_branch_text);
            _backButton = dialog.FindViewById<Button>(Resource.Id.collection_bottom_sheet_back_button);
            // Both calls need the view fields found above to be set.
            CreateOptionEntries();
            SetBindings();

            // Tying the listener to this fragment's lifecycle removes it when the fragment is
            // destroyed.
            Activity.SupportFragmentManager.SetFragmentResultListener(CancelBookingResultKey, this, this);

            return dialog;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // Only the command hookups are detached here.
            _eventToCommandInfo.DetachAll();
        }

        public void NavigateToCancelBooking(CancelCollectionBookingViewModel.CancelCollectionBookingInput cancelBookingInput)
        {
            var cancelDialog = CancelCollectionBookingDialogFragment.NewInstance(cancelBookingInput);
            // Shown in the parent's child manager, the cancel dialog does not belong to this
            // sheet.
            cancelDialog.Show(ParentFragment.ChildFragmentManager, DialogCancelBooking);
        }

        public void NavigateToCollectionSummary(CollectionSummaryViewModel.CollectionSummaryInput summaryInput)
        {
            // Without a navigation root, the summary is not shown, but the sheet is still
            // dismissed.
            var rootNavigationFragment = this.FindNavigationRootFragment();
            if (rootNavigationFragment != null)
            {
                var fragment = CollectionSummaryFragment.NewInstance(summaryInput);
                rootNavigationFragment?.NavigationParent.PresentFragment(fragment);
            }
            Dismiss();
        }

        public void NavigateToEditBooking(BookCollectionViewModel.BookCollectionInput input)
        {
            var intent = BookCollectionActivity.NewIntent(Context, input);
            // The sheet stays until the result callback dismisses it and informs the parent: a
            // dismissed sheet would no longer receive the result.
            _resultLauncher.Launch(intent);
        }

        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            // Results under any other key are ignored.
            if (requestKey == CancelBookingResultKey)
            {
                // Dismisses first and then tells the parent view model that the cancel finished;
                // the cast requires a CollectionsFragment parent.
                Dismiss();
                ((CollectionsFragment)ParentFragment).ViewModel.OnCancelFinished();
            }
        }

        private void OnActivityResult(Java.Lang.Object result)
        {
            // The result code is not checked: however the booking activity closes, the sheet is
            // dismissed and OnBookingFinished is called.
            Dismiss();
            ((CollectionsFragment)ParentFragment).ViewModel.OnBookingFinished();
        }

        void CreateOptionEntries()
        {
            // One row per option, appended in list order; an empty ManageOptions leaves the
            // options section with no rows.
            for (var i = 0; i < _viewModel.ManageOptions.Count; i++)
            {
                // The section is passed in for inflation, and the row is then added to it by hand.
                var optionViewholder = new CollectionsManageOptionViewholder(_optionsSection);
                _optionsSection.AddView(optionViewholder.RootView);
                optionViewholder.Bind(_viewModel.ManageOptions[i]);
            }
        }

        private void SetBindings()
        {
            _currentlyOpenedVehicleDescription.Text = _viewModel.VehicleDescription;
            _currentlyOpenedVehicleVrm.Text = _viewModel.VehicleVrm;
            _bookedCollectionInfo.Text = _viewModel.CollectionBookingDateMessage;
            // Runs after the text is set, because it styles the substring within the current text.
            _bookedCollectionInfo.BoldSubstring(_viewModel.CollectionBookingDateMessageSubstring);
            _multiBookingWarning.Text = _viewModel.MultiVehicleCollectionWarning;
            _cancelUnavailableTitle.Text = _viewModel.CancelUnavailableTitle;
            _cancelUnavailableText.Text = _viewModel.CancelUnavailableInfo;
            _cancelUnavailableBranchText.Text = _viewModel.CancelUnavailableBranchInfo;
            // The link is added after the branch text is set; tapping it calls
            // OnCancelUnavailableLinkPressed.
            _cancelUnavailableBranchText.AddLink(_viewModel.CancelUnavailableLinkPlaceholder, _viewModel.CancelUnavailableLink, OnCancelUnavailableLinkPressed);
            _backButton.Text = _viewModel.BackButtonTitle;
            // Visibility is set once from the view model, so later changes to these flags do not
            // show while the sheet is open.
            _multiBookingWarning.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayMultiBookingWarning);
            _cancelUnavailableSection.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayCancelUnavailable);

            _eventToCommandInfo.Add(_backButton.SetDetachableCommand(_viewModel.BackCommand));
        }
        private void OnCancelUnavailableLinkPressed()
        {
            // Does nothing if the view model or its command is null.
            _viewModel?.CantMakeItLinkCommand?.Execute(null);
        }
    }
}
