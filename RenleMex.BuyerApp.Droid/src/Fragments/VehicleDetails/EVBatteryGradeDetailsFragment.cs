/*
 * Shows a bottom sheet explaining an EV battery grade, with a table of grades, footer text, two
 * links and two buttons. NewInstance stores the input as JSON in the fragment arguments, and
 * OnCreate reads it back to build the view model through DependencyLocator. OnCreateView looks up
 * the views, attaches a grades adapter and calls SetBindings, which copies texts and wires click
 * commands. The fragment acts as the view model's navigation service only between OnStart and
 * OnStop, so link, report and close requests arrive only while it is started. OnResume forces the
 * sheet fully expanded, and OnDestroyView detaches the click handlers.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using CoordinatorLayout = AndroidX.CoordinatorLayout.Widget.CoordinatorLayout;
using Uri = Android.Net.Uri;
using System.Collections.Generic;
using AndroidX.AppCompat.App;
using Google.Android.Material.BottomSheet;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    public class EVBatteryGradeDetailsFragment : BottomSheetDialogFragment, EVBatteryGradeDetailsViewModel.INavigationService
    {
        /// <summary>
        /// The same key is used to write the input in NewInstance and to read it in OnCreate; the
        /// two must stay in step.
        /// </summary>
        private const string InputKey = "evBatteryInput";

        private EVBatteryGradeDetailsViewModel _viewModel;

        private TextView _evBatteryHealthTitle;
        private TextView _evBatteryHealthText;
        private TextView _tableHeaderGrade;
        private TextView _tableHeaderSummary;
        private TextView _tableHeaderScore;
        private RecyclerView _batteryGradesRecyclerView;
        private ObservingPlainRecyclerViewAdapter<EVBatteryGradeCellViewModel> _gradesRecyclerViewAdapter;
        private TextView _footerTitle;
        private TextView _footerText;
        private TextView _moreText;
        private TextView _termsText;
        private Button _closeButton;
        private Button _viewReportButton;

        /// <summary>
        /// Holds the handle returned for each click command wired in SetBindings, so OnDestroyView
        /// can detach them all together.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public static EVBatteryGradeDetailsFragment NewInstance(EVBatteryGradeDetailsViewModel.Input input)
        {
            var args = new Bundle();
            // Storing the input in Arguments instead of a field means the input is still there
            // when Android recreates the fragment from its arguments.
            args.PutAsSerializedJson(InputKey, input);

            var fragment = new EVBatteryGradeDetailsFragment
            {
                Arguments = args
            };

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A new view model is built on every OnCreate from the input stored in the arguments.
            var input = Arguments.GetFromSerializedJson<EVBatteryGradeDetailsViewModel.Input>(InputKey);
            _viewModel = DependencyLocator.Current.CreateEVBatteryGradeDetailsViewModel(input);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without a parent, so its root layout attributes are not
            // resolved against a container.
            var view = inflater.Inflate(Resource.Layout.ev_battery_grade_details_fragment, null, false);

            _evBatteryHealthTitle = view.FindViewById<TextView>(Resource.Id.evBatteryHealthTitle);
            _evBatteryHealthText = view.FindViewById<TextView>(Resource.Id.evBatteryHealthText);
            _tableHeaderGrade = view.FindViewById<TextView>(Resource.Id.tableHeaderGrade);
            _tableHeaderSummary = view.FindViewById<TextView>(Resource.Id.tableHeaderSummary);
            _tableHeaderScore = view.FindViewById<TextView>(Resource.Id.tableHeaderScore);
            _batteryGradesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.evBatteryGradesRecyclerView);

            // The adapter draws its rows from the view model's Grades and uses the two callbacks
            // below to create and fill each cell.
            _gradesRecyclerViewAdapter = _viewModel.Grades.GetRecyclerViewAdapter(CreateGradeCellViewHolder, BindGradeCellViewHolder);
            _batteryGradesRecyclerView.SetAdapter(_gradesRecyclerViewAdapter);
            _batteryGradesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            
            _footerTitle = view.FindViewById<TextView>(Resource.Id.footerTitle);
            _footerText = view.FindViewById<TextView>(Resource.Id.footerText);
            _moreText = view.FindViewById<TextView>(Resource.Id.moreText);
            _termsText = view.FindViewById<TextView>(Resource.Id.termsText);
            _closeButton = view.FindViewById<Button>(Resource.Id.closeButton);
            _viewReportButton = view.FindViewById<Button>(Resource.Id.viewReportButton);
            
            // This must run after every FindViewById above, because SetBindings dereferences each
            // of those fields.
            SetBindings();

            return view;
        }
        public override void OnStart()
        {
            base.OnStart();

            // The view model can reach this fragment only while it is started; OnStop clears the
            // reference again.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // This removes the click handlers added in SetBindings; a later OnCreateView adds a
            // fresh set.
            _eventToCommandInfo.DetachAll();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The sheet's behavior sits on an ancestor of View. SkipCollapsed, together with the
            // expanded state, opens the sheet fully and skips the collapsed step. MaxWidth caps
            // the width from a dimension resource. All of this is applied again on every resume.
            var behavior = BottomSheetBehavior.From(FindBottomSheetBehaviorView(View));
            behavior.SkipCollapsed = true;
            behavior.State = BottomSheetBehavior.StateExpanded;
            behavior.MaxWidth = Resources.GetDimensionPixelSize(Resource.Dimension.max_width_dialog_bottom_sheet);
        }

        public void OpenLink(string url)
        {
            // A null, empty or whitespace url is ignored and no activity is started.
            if (!string.IsNullOrWhiteSpace(url))
            {
                var intent = new Intent(Intent.ActionView, Uri.Parse(url));
                StartActivity(intent);
            }
        }

        public void ViewReport(System.Uri uri)
        {
            (Activity as AppCompatActivity).OpenPdf(uri);
        }

        public void Close()
        {
            Dismiss();
        }

        private void SetBindings()
        {
            // These texts are copied once as plain assignments, so later changes to the view model
            // properties do not reach the views.
            _evBatteryHealthTitle.Text = _viewModel.BatteryHealthTitle;
            _evBatteryHealthText.Text = _viewModel.BatteryHealthMessage;
            _tableHeaderGrade.Text = _viewModel.HeaderGradeColumnTitle;
            _tableHeaderSummary.Text = _viewModel.HeaderGradeColumnSummary;
            _tableHeaderScore.Text = _viewModel.HeaderGradeColumnScore;
            _footerTitle.Text = _viewModel.BatteryFooterTitle;
            _footerText.Text = _viewModel.BatteryFooterText;
            _moreText.Text = _viewModel.MoreInfoLinkTitle;
            _termsText.Text = _viewModel.TermsAndConditionsLinkTitle;
            _closeButton.Text = _viewModel.CloseButtonTitle;
            _viewReportButton.Text = _viewModel.ViewReportButtonTitle;
            
            // Each click command returns a detachable handle, and that handle is kept for
            // OnDestroyView.
            _eventToCommandInfo.Add(_moreText.SetDetachableClickCommand(_viewModel.MoreCommand));
            _eventToCommandInfo.Add(_termsText.SetDetachableClickCommand(_viewModel.TermsCommand));
            _eventToCommandInfo.Add(_closeButton.SetDetachableClickCommand(_viewModel.CloseCommand));
            _eventToCommandInfo.Add(_viewReportButton.SetDetachableClickCommand(_viewModel.ViewReportCommand));
        }
        
        private RecyclerView.ViewHolder CreateGradeCellViewHolder(ViewGroup parent, int viewType)
        {
            // Each cell is inflated against the RecyclerView with attachToRoot false, because the
            // RecyclerView adds it itself.
            var view = LayoutInflater.Inflate(Resource.Layout.ev_battery_grade_layout, parent, false);
            return new EVBatteryGradeViewHolder(view);
        }

        /// <summary>
        /// The adapter supplies the cell view model, which is handed to the holder; a holder of any
        /// other type is skipped.
        /// </summary>
        private void BindGradeCellViewHolder(RecyclerView.ViewHolder viewHolder, EVBatteryGradeCellViewModel viewModel, int viewType)
        {
            (viewHolder as EVBatteryGradeViewHolder)?.Bind(viewModel);
        }

        /// <summary>
        /// This climbs the parent chain from the given view. It returns the first view whose
        /// CoordinatorLayout params carry a BottomSheetBehavior. It returns null once the chain
        /// ends, or reaches a parent that is not a View, without a match.
        /// </summary>
        private View FindBottomSheetBehaviorView(View view)
        {
            if (view == null)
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
