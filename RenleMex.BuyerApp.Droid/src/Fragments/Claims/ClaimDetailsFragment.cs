/*
 * Shows the details of one claim and acts as its view model's navigation target. OnCreate reads
 * the input from the fragment arguments and gets the view model. OnCreateView then inflates the
 * layout, adds one row per task group and fills the views through SetBindings. Most values are
 * copied into the views once, and only the bottom section's view state is observed afterwards. The
 * fragment registers itself as the navigation service only between OnStart and OnStop, where it
 * dials phone numbers, composes emails and opens PDF reports.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.Claims;
using RenleMex.BuyerApp.Droid.Views;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments.Claims
{
    public class ClaimDetailsFragment : NavigationChildFragment, ClaimDetailsViewModel.INavigationService, IVehicleDetailsReportNavigationService
    {

        /// <summary>
        /// Key under which NewInstance stores the serialized input and OnCreate reads it back, so
        /// both must use this same constant.
        /// </summary>
        private const string InputKey = "claimDetailsInput";

        /// <summary>
        /// Holds the bindings made in SetBindings so they stay referenced, and therefore active,
        /// for as long as the fragment lives.
        /// </summary>
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        /// <summary>
        /// Keeps the attachments returned by SetDetachableClickCommand for the two report buttons.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private TextView _claimedItemType;

        private TextView _claimedItemReferenceNumber;

        private TextView _claimedItemRegistrationNumber;

        private TextView _claimedItemSaleInfo;

        private TextView _claimedItemModel;

        private TextView _claimedItemDescription;

        private TextView _claimedItemMileage;

        private TextView _claimedItemWarrantyStatus;

        private ImageView _gradeImageView;

        private TextView _claimedItemGradeLabel;

        private TextView _claimedItemConditionReportButton;

        private TextView _claimedItemMechanicalReportLabel;

        private TextView _claimedItemMechanicalReportButton;

        private LoadingLayout _bottomSectionLoadingLayout;

        private LinearLayout _groupsSection;

        private ViewGroup _errorLayout;

        private TextView _errorLayoutMessage;

        private TextView _errorLayoutRetryButton;

        /// <summary>
        /// Assigned in OnCreate, which runs before OnCreateView; every later method assumes it is
        /// non-null.
        /// </summary>
        private ClaimDetailsViewModel _viewModel;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<ClaimDetailsViewModel.Input>(InputKey);
            // The view model is built by the dependency locator from the deserialized input and
            // obtained through ViewModelProviders for this fragment.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateClaimDetailsViewModel(input));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Runs before any view model property, TaskGroups included, is read below.
            _viewModel.ViewDidLoad();
            // Inflated with a null root, so the layout's own root layout attributes are not
            // resolved against the container.
            var view = inflater.Inflate(Resource.Layout.fragment_claim_details, null, false);

            _claimedItemType = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_type);
            _claimedItemReferenceNumber = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_reference_number);
            _claimedItemRegistrationNumber = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_registration);
            _claimedItemSaleInfo = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_sale_info);
            _claimedItemModel = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_model);
            _claimedItemDescription = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_description);
            _claimedItemMileage = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_mileage);
            _claimedItemWarrantyStatus = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_warranty_status);

            _gradeImageView = view.FindViewById<ImageView>(Resource.Id.img_claimed_item_grade);
            _claimedItemGradeLabel = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_grade_label);
            _claimedItemConditionReportButton = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_car_condition_report_button);
            _claimedItemMechanicalReportLabel = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_mechanical_report_label);
            _claimedItemMechanicalReportButton = view.FindViewById<TextView>(Resource.Id.txt_claimed_item_mechanical_report_button);

            _bottomSectionLoadingLayout = view.FindViewById<LoadingLayout>(Resource.Id.loading_layout);
            _errorLayout = view.FindViewById<ViewGroup>(Resource.Id.error_layout);
            _errorLayoutMessage = view.FindViewById<TextView>(Resource.Id.error_layout_message);
            _errorLayoutRetryButton = view.FindViewById<TextView>(Resource.Id.error_layout_retry_button);
            _groupsSection = view.FindViewById<LinearLayout>(Resource.Id.groups_section);

            // Adds one view holder per task group, in list order, and binds only the group's Key.
            // For example, three groups give three rows. The rows are built once per view
            // creation.
            for (var i = 0; i < _viewModel.TaskGroups.Count; i++)
            {
                var taskGroupViewHolder = new ClaimTaskGroupViewHolder(_groupsSection);
                _groupsSection.AddView(taskGroupViewHolder.RootView);

                taskGroupViewHolder.Bind(_viewModel.TaskGroups[i].Key);
            }

            // Must come after every FindViewById above, since SetBindings writes into those
            // fields.
            SetBindings();
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The fragment is only reachable from the view model while it is started.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            // Cleared on stop so the view model does not hold a reference to a stopped fragment.
            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// Stores the input as JSON in the arguments bundle so OnCreate can read it again when the
        /// fragment is recreated from its arguments.
        /// </summary>
        public static ClaimDetailsFragment NewInstance(ClaimDetailsViewModel.Input input)
        {
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            return new ClaimDetailsFragment
            {
                Arguments = bundle,
            };
        }

        public void NavigateToPhone(string phoneNumber)
        {
            // The null-conditional does nothing when the fragment is not attached to an activity.
            Activity?.DialPhoneNumber(phoneNumber);
        }

        public void NavigateToEmail(string email, string emailSubject, string encodedSubject)
        {
            // The "message/rfc822" type makes the chooser offer email apps; the subject is set
            // from the plain emailSubject.
            new ShareCompat.IntentBuilder(Activity)
                .SetType("message/rfc822")
                .AddEmailTo(email)
                .SetSubject(emailSubject)
                .StartChooser();
        }

        /// <summary>
        /// Opens the report's URI as a PDF through the hosting activity.
        /// </summary>
        public void NavigateToReport(VehicleDetailsReportViewInput vehicleDetailsReportViewInput)
        {
            (Activity as AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        }

        /// <summary>
        /// Only BottomSectionViewState.CurrentState is bound; every other value is read once here,
        /// so later changes to those properties will not reach the views.
        /// </summary>
        private void SetBindings()
        {
            Title = _viewModel.ClaimDetailsTitle;
            _claimedItemType.Text = _viewModel.ClaimType;
            _claimedItemReferenceNumber.Text = _viewModel.ReferenceNumber;
            _claimedItemRegistrationNumber.Text = _viewModel.Vrm;
            _claimedItemSaleInfo.Text = _viewModel.SaleDetails;
            _claimedItemModel.Text = _viewModel.MakeAndModelInfo;
            _claimedItemDescription.Text = _viewModel.VehicleExtraDetails;
            _claimedItemMileage.Text = _viewModel.MileageValue;
            _claimedItemWarrantyStatus.Text = _viewModel.MileageWarrantyStatus;

            ConfigureGradeLabel();

            _claimedItemConditionReportButton.Text = _viewModel.ReportButtonTitle;
            // Gone removes the button from the layout rather than leaving an empty space; both
            // report buttons share ReportButtonTitle as their text.
            _claimedItemConditionReportButton.Visibility = _viewModel.ShouldDisplayConditionReportButton ? ViewStates.Visible : ViewStates.Gone;

            _claimedItemMechanicalReportLabel.Text = _viewModel.MechanicalReportTitle;
            _claimedItemMechanicalReportButton.Text = _viewModel.ReportButtonTitle;
            _claimedItemMechanicalReportButton.Visibility = _viewModel.ShouldDisplayMechanicalReportButton ? ViewStates.Visible : ViewStates.Gone;

            _errorLayoutMessage.Text = _viewModel.ErrorMessage;
            _errorLayoutRetryButton.Text = _viewModel.RetryButtonText;

            // Each change of CurrentState calls OnBottomSectionStateChanged, which updates the
            // loading and error views.
            _bindings.Add(this.SetBinding(() => _viewModel.BottomSectionViewState.CurrentState).WhenSourceChanges(OnBottomSectionStateChanged));

            _errorLayoutRetryButton.SetDetachableCommand(_viewModel.TryAgainCommand, nameof(_errorLayoutRetryButton.Click));

            _eventToCommandInfo.Add(_claimedItemMechanicalReportButton.SetDetachableClickCommand(_viewModel.MechanicalReportCommand));
            _eventToCommandInfo.Add(_claimedItemConditionReportButton.SetDetachableClickCommand(_viewModel.ConditionReportCommand));
        }

        private void ConfigureGradeLabel()
        {
            _claimedItemGradeLabel.Text = _viewModel.ConditionReportText;
            // When Grade is null the resource id becomes 0, which clears the image's background
            // instead of showing a grade drawable.
            _gradeImageView.SetBackgroundResource(_viewModel.Grade?.GetDrawableVectorId() ?? 0);
        }

        /// <summary>
        /// Reads the Loading and Error flags from the view state rather than CurrentState itself,
        /// turning Error into a visibility through the shared converter.
        /// </summary>
        private void OnBottomSectionStateChanged()
        {
            _bottomSectionLoadingLayout.Loading = _viewModel.BottomSectionViewState.Loading;
            _errorLayout.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.BottomSectionViewState.Error);
        }
    }
}
